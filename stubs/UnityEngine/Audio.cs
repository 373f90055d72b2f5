// Stand-in for Unity's engine (UnityEngine): AudioClip, AudioSource (silent; isPlaying follows the clip's length; plays on
// awake unless set otherwise) and ParticleSystem (modules as settings, collisions reported by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		internal float length_;
		public float length => length_;
	}

	public sealed class AudioSource : Behaviour {
		[NonSerialized] float started = float.NaN;
		[NonSerialized] float one_shot_end = float.NegativeInfinity;
		[NonSerialized] internal bool alive;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool mute { get; set; }
		/// <summary>
		/// Playing time ignores pitch in this stub: a 2-second clip at pitch 2 counts as playing
		/// for 2 seconds, where Unity finishes it in about 1.
		/// </summary>
		public bool isPlaying =>
			(!float.IsNaN(started) && clip != null && (loop || Time.time - started < clip.length)) || Time.time < one_shot_end;
		public void Play () { started = Time.time; if (clip != null) Engine.sounds.Add(clip.name); }
		public void Stop () { started = float.NaN; one_shot_end = float.NegativeInfinity; }
		public void PlayOneShot (AudioClip _clip, float _volume = 1) {
			if (_clip == null) return;
			Engine.sounds.Add(_clip.name);
			one_shot_end = Math.Max(one_shot_end, Time.time + _clip.length);
		}
	}

	public struct ParticleCollisionEvent {
		public Vector3 intersection { get; internal set; }
		public Component colliderComponent { get; internal set; }
	}

	public sealed class ParticleSystem : Component {
		[NonSerialized] internal readonly List<(GameObject other, Vector3 point)> collisions = new List<(GameObject, Vector3)>();
		internal float rate = 10;
		internal Color start_color = Color.white;
		[NonSerialized] bool playing = true;
		public bool isPlaying => playing;
		public void Play () => playing = true;
		public void Stop () => playing = false;
		public EmissionModule emission => new EmissionModule { ps = this };
		public MainModule main => new MainModule { ps = this };

		public int GetCollisionEvents (GameObject _other, List<ParticleCollisionEvent> _events) {
			_events.Clear();
			foreach (var c in collisions) if (c.other == _other) _events.Add(new ParticleCollisionEvent { intersection = c.point, colliderComponent = _other.transform });
			return _events.Count;
		}

		public struct EmissionModule {
			internal ParticleSystem ps;
			public MinMaxCurve rateOverTime { get => ps.rate; set => ps.rate = value.constant; }
			/// <summary>
			/// This flag lives only in the returned copy, so setting it changes nothing on the
			/// ParticleSystem; in Unity the module forwards it to the system.
			/// </summary>
			public bool enabled { get; set; }
		}
		public struct MainModule {
			internal ParticleSystem ps;
			public MinMaxGradient startColor { get => ps.start_color; set => ps.start_color = value.color; }
		}
		public struct MinMaxCurve {
			public float constant;
			public MinMaxCurve (float _constant) { constant = _constant; }
			public static implicit operator MinMaxCurve (float _v) => new MinMaxCurve(_v);
		}
		public struct MinMaxGradient {
			public Color color;
			public MinMaxGradient (Color _color) { color = _color; }
			public static implicit operator MinMaxGradient (Color _c) => new MinMaxGradient(_c);
		}
	}
}
