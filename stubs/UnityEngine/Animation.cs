// Stand-in for Unity's engine (UnityEngine): an Animator over a controller the host builds (states with a clip length,
// trigger/bool/clip-end transitions, clip events sent as messages). Nothing is animated but the state machine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class AnimationClip : Object {
		public float length { get; internal set; }
		public bool isLooping { get; internal set; }
		internal readonly List<(float time, string method, object arg)> events = new List<(float, string, object)>();
	}

	public class RuntimeAnimatorController : Object {
		internal readonly List<AnimationClip> states = new List<AnimationClip>();
		internal class Transition { public string from, to, trigger, flag; public bool value, on_end; }
		internal readonly List<Transition> transitions = new List<Transition>();

		public AnimationClip[] animationClips => states.ToArray();
		internal AnimationClip State (string _name) => states.FirstOrDefault(s => s.name == _name) ?? throw new ArgumentException("No animator state " + _name);

		public void AddState (string _name, float _length, bool _loop = false) => states.Add(new AnimationClip { name = _name, length = _length, isLooping = _loop });
		public void AddTransition (string _from, string _to, string _trigger) => transitions.Add(new Transition { from = _from, to = _to, trigger = _trigger });
		public void AddBoolTransition (string _from, string _to, string _bool, bool _value) => transitions.Add(new Transition { from = _from, to = _to, flag = _bool, value = _value });
		public void AddExitTransition (string _from, string _to) => transitions.Add(new Transition { from = _from, to = _to, on_end = true });
		public void AddEvent (string _state, float _time, string _method, object _arg = null) => State(_state).events.Add((_time, _method, _arg));
	}

	public struct AnimatorStateInfo {
		internal string state;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool IsName (string _name) => state != null && (_name == state || _name == "Base Layer." + state);
	}

	public class Animator : Behaviour {
		RuntimeAnimatorController controller;
		[NonSerialized] AnimationClip current;
		[NonSerialized] float time;
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public RuntimeAnimatorController runtimeAnimatorController {
			get => controller;
			set { controller = value; current = value?.states.FirstOrDefault(); time = 0; }
		}
		public float speed { get; set; } = 1;
		AnimationClip Current => current ??= controller?.states.FirstOrDefault();

		public void SetTrigger (string _name) => triggers.Add(_name);
		public void ResetTrigger (string _name) => triggers.Remove(_name);
		public void SetBool (string _name, bool _value) => bools[_name] = _value;
		public bool GetBool (string _name) => bools.TryGetValue(_name, out var v) && v;
		public void Play (string _state, int _layer = -1, float _normalized_time = 0) {
			if (controller == null) return;
			// An unknown state name throws here, through State; Unity logs a warning and keeps the
			// current state. A known state takes effect at once, so state info read right after
			// shows it, where Unity shows it only after the next animator update.
			current = controller.State(_state);
			time = float.IsInfinity(_normalized_time) ? 0 : _normalized_time * current.length;
		}
		/// <summary>
		/// Here normalizedTime stays within 0 to 1, because time wraps on looping clips and stops
		/// at the clip's end; Unity's keeps counting past 1, for example 2.5 halfway through a
		/// third loop.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int _layer) =>
			Current == null ? default : new AnimatorStateInfo { state = current.name, length = current.length, normalizedTime = current.length > 0 ? time / current.length : 1 };

		void Enter (RuntimeAnimatorController.Transition _t) {
			if (_t.trigger != null) triggers.Remove(_t.trigger);
			current = controller.State(_t.to);
			time = 0;
		}

		bool From (RuntimeAnimatorController.Transition _t) => _t.from == current.name || (_t.from == "Any" && _t.to != current.name);

		// One frame: a trigger or bool transition, else the clip runs on firing its events, and at its end an exit transition.
		internal void Advance (float _dt) {
			if (Current == null) return;
			var t = controller.transitions.FirstOrDefault(x => From(x) && !x.on_end && (x.trigger != null ? triggers.Contains(x.trigger) : GetBool(x.flag) == x.value));
			if (t != null) { Enter(t); return; }
			var clip = current;
			float from = time, to = time + _dt * speed;
			if (to >= clip.length) {
				Fire(clip, from, clip.length, true);
				var exit = controller.transitions.FirstOrDefault(x => x.on_end && x.from == clip.name);
				if (current != clip) return;
				if (exit != null) { Enter(exit); return; }
				if (clip.isLooping && clip.length > 0) {
					time = to % clip.length;
					Fire(clip, 0, time, false);
				} else time = clip.length;
				return;
			}
			Fire(clip, from, to, false);
			if (current == clip) time = to;
		}

		void Fire (AnimationClip _clip, float _from, float _to, bool _inclusive) {
			if (_from >= _clip.length && !_clip.isLooping) return;
			foreach (var e in _clip.events.ToList())
				if (e.time >= _from && (e.time < _to || (_inclusive && e.time <= _to)))
					Engine.Send(gameObject, e.method, e.arg);
		}
	}
}
