// Stand-in for Unity's engine (UnityEngine): the host side (Engine) with which tests and the example play the engine's part,
// and the frame loop (Awake/OnEnable/Start/Update/OnDisable/OnDestroy, messages, Instantiate, end-of-frame Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		internal static Action pending_scene;
		internal static Camera main_camera;
		internal static int frame;
		/// <summary>Every Debug.Log message.</summary>
		public static List<string> logs = new List<string>();
		/// <summary>Every clip name an AudioSource started (Play or PlayOneShot), in order.</summary>
		public static List<string> sounds = new List<string>();
		internal static string persistentDataPath;

		public static void Reset () {
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); doomed.Clear(); later.Clear(); scenes.Clear(); resources.Clear(); operations.Clear();
			logs.Clear(); sounds.Clear(); Input.Clear();
			pending_scene = null; main_camera = null; frame = 0;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0;
			Screen.width = 1280; Screen.height = 720;
			persistentDataPath = Path.Combine(Path.GetTempPath(), "engine_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(persistentDataPath);
			Random.rng = new System.Random(1);
			Physics2D.touching.Clear();
		}

		public static void Run (int _frames, float _dt = 1f / 60f) { for (int i = 0; i < _frames; i++) Step(_dt); }

		public static void Step (float _dt = 1f / 60f) {
			frame++; Time.frameCount = frame;
			Time.deltaTime = Time.unscaledDeltaTime = _dt; Time.time += _dt;
			if (pending_scene != null) { var build = pending_scene; pending_scene = null; SwapScene(build); }
			Input.Advance();
			// Objects made during Start start in the same frame, before any Update.
			for (var todo = Behaviours(); todo.Count > 0; todo = Behaviours().Where(m => m.on && !m.started).ToList())
				foreach (var m in todo) if (m.on && !m.started) { m.started = true; Call(m, "Start"); }
			Physics2D.Triggers();
			// Only Start and Update are driven each frame. FixedUpdate and LateUpdate are never
			// called, unlike Unity, which runs both every frame.
			foreach (var m in Behaviours()) if (m.on && m.started) Call(m, "Update");
			foreach (var a in Active().SelectMany(g => g.components).OfType<Animator>().ToList()) if (a.enabled && !a.destroyed) a.Advance(_dt);
			var due = later.Where(l => l.frame <= frame).ToList();
			later.RemoveAll(l => l.frame <= frame);
			foreach (var l in due) l.action();
			foreach (var op in operations.ToList()) op.Tick();
			foreach (var ps in Active().SelectMany(g => g.components).OfType<ParticleSystem>()) ps.collisions.Clear();
			Flush();
		}

		public static void Later (Action _action, int _frames = 1) => later.Add((frame + Math.Max(1, _frames), _action));

		public static void TouchBegin (float _x, float _y, int _finger = 0) => Input.Queue(_finger, TouchPhase.Began, new Vector2(_x, _y));
		public static void TouchMove (float _x, float _y, int _finger = 0) => Input.Queue(_finger, TouchPhase.Moved, new Vector2(_x, _y));
		public static void TouchEnd (int _finger = 0) => Input.Queue(_finger, TouchPhase.Ended, default);

		public static Vector3 WorldToScreen (Vector3 _world) => Camera.main.WorldToScreenPoint(_world);
		public static void SetScreen (int _width, int _height) { Screen.width = _width; Screen.height = _height; }
		public static void SetPersistentDataPath (string _path) { Directory.CreateDirectory(_path); persistentDataPath = _path; }
		public static void SetMainCamera (Camera _cam) => main_camera = _cam;
		public static void RegisterScene (string _name, Action _build) => scenes[_name] = _build;
		public static void RegisterResource (string _path, Object _asset) => resources[_path] = _asset;

		public static GameObject MakePrefab (GameObject _root) {
			_root.transform.SetParent(null);
			foreach (var g in Tree(_root)) foreach (var m in g.components.OfType<MonoBehaviour>()) m.on = false;
			_root.prefab = true;
			return _root;
		}

		public static Sprite BlankSprite (float _width, float _height, int _pixels_per_unit = 100) =>
			new Sprite(new Texture2D((int)Math.Round(_width * _pixels_per_unit), (int)Math.Round(_height * _pixels_per_unit)), _pixels_per_unit) { name = "blank" };

		public static AudioClip Clip (string _name, float _length) => new AudioClip { name = _name, length_ = _length };

		public static void ReportParticleCollision (ParticleSystem _ps, GameObject _other, Vector3 _point) {
			_ps.collisions.Add((_other, _point));
			Send(_other, "OnParticleCollision", _ps.gameObject);
			Send(_ps.gameObject, "OnParticleCollision", _other);
		}

		public static void Pause (bool _paused) {
			foreach (var g in Active().ToList()) Send(g, "OnApplicationPause", _paused);
		}

		public static void Press (GameObject _obj, string _method, object _arg = null) => Send(_obj, _method, _arg);

		// ---- engine internals ----
		internal static IEnumerable<GameObject> Active () => objects.Where(g => g.InScene && g.activeInHierarchy).ToList();
		internal static IEnumerable<GameObject> Tree (GameObject _root) {
			yield return _root;
			foreach (var t in _root.transform.children.ToList()) foreach (var g in Tree(t.gameObject)) yield return g;
		}
		static List<MonoBehaviour> Behaviours () => Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

		// Brings Awake/OnEnable/OnDisable in line with the activity of every MonoBehaviour below _go; an AudioSource that
		// comes alive plays on awake.
		internal static void Refresh (GameObject _go) {
			foreach (var g in Tree(_go).ToList()) {
				foreach (var a in g.components.OfType<AudioSource>()) {
					bool alive = g.InScene && g.activeInHierarchy && a.enabled && !a.destroyed;
					if (alive && !a.alive && a.playOnAwake && a.clip != null) a.Play();
					a.alive = alive;
				}
				foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) {
					if (m.destroyed) continue;
					bool live = g.InScene && g.activeInHierarchy;
					if (live && !m.awoken) { m.awoken = true; Call(m, "Awake"); }
					bool should = live && m.enabled && !m.destroyed && g.InScene && g.activeInHierarchy;
					if (should && !m.on) { m.on = true; Call(m, "OnEnable"); }
					else if (!should && m.on) { m.on = false; Call(m, "OnDisable"); }
				}
			}
		}

		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static MethodInfo Find (Type _type, string _name, bool _with_arg) {
			if (methods.TryGetValue((_type, _name, _with_arg), out var mi)) return mi;
			for (var t = _type; t != null && mi == null && t != typeof(MonoBehaviour); t = t.BaseType) {
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == _name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters);
				mi = all.FirstOrDefault(m => m.GetParameters().Length == (_with_arg ? 1 : 0)) ?? all.FirstOrDefault();
			}
			return methods[(_type, _name, _with_arg)] = mi;
		}

		// Calls a method by name, private ones included; returns whether one was found.
		internal static bool Call (MonoBehaviour _target, string _method, object _arg = null) {
			var mi = Find(_target.GetType(), _method, _arg != null);
			if (mi == null) return false;
			var ps = mi.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { _arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			// An exception thrown by a message is rethrown with its own stack and aborts the rest
			// of Step. Unity instead logs it and goes on calling the other scripts in the same
			// frame.
			try { mi.Invoke(_target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		internal static void Send (GameObject _go, string _method, object _arg) {
			if (Object.Dead(_go) || !_go.activeInHierarchy) return;
			foreach (var m in _go.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed) Call(m, _method, _arg);
		}

		internal static void Flush () {
			while (doomed.Count > 0) {
				var list = doomed.ToList();
				doomed.Clear();
				foreach (var o in list) Kill(o);
			}
		}

		internal static void Kill (Object _obj) {
			if (Object.Dead(_obj)) return;
			if (_obj is GameObject g) {
				foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
				foreach (var c in g.components.ToList()) KillComponent(c);
				g.destroyed = true;
				g.transform.parent_?.children.Remove(g.transform);
				objects.Remove(g);
			} else if (_obj is Component c) {
				// A Transform is left in place without a word here; Unity also refuses to destroy
				// it, but logs an error.
				if (c is Transform) return;
				KillComponent(c);
				c.gameObject.components.Remove(c);
			} else _obj.destroyed = true;
		}

		static void KillComponent (Component _c) {
			if (_c is MonoBehaviour m) {
				if (m.on) { m.on = false; Call(m, "OnDisable"); }
				if (m.awoken) Call(m, "OnDestroy");
			}
			_c.destroyed = true;
		}

		internal static void SwapScene (Action _build) {
			foreach (var g in objects.Where(g => g.InScene && g.transform.parent is null && !g.keep).ToList()) Kill(g);
			_build();
		}

		// ---- Instantiate: a deep copy whose references into the copied hierarchy point at the copies ----
		internal static Object Clone (Object _original, Vector3? _position, Quaternion? _rotation, Transform _parent = null) {
			if (_original is Component comp) {
				var copy = (GameObject)Clone(comp.gameObject, _position, _rotation, _parent);
				return copy.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (_original is not GameObject src) { var o = _original.ShallowCopy(); o.name = _original.name + "(Clone)"; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyTree(src, null, map);
			foreach (var pair in map.ToList()) if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.ls = src.transform.ls;
			if (_parent is not null) { root.transform.parent_ = _parent; _parent.children.Add(root.transform); }
			if (_parent is not null && _position == null) { root.transform.lp = src.transform.lp; root.transform.le = src.transform.le; }
			else {
				root.transform.position = _position ?? src.transform.position;
				root.transform.eulerAngles = _rotation?.eulerAngles ?? src.transform.eulerAngles;
			}
			root.prefab = false;
			Refresh(root);
			return root;
		}

		static GameObject CopyTree (GameObject _src, Transform _parent, Dictionary<object, object> _map) {
			var g = new GameObject(_src.name) { active_self = _src.active_self, tag = _src.tag };
			_map[_src] = g; _map[_src.transform] = g.transform;
			if (_parent is null) g.prefab = true; else { g.transform.parent_ = _parent; _parent.children.Add(g.transform); }
			g.transform.lp = _src.transform.lp; g.transform.le = _src.transform.le; g.transform.ls = _src.transform.ls;
			foreach (var c in _src.components) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(g);
				g.components.Add(n);
				_map[c] = n;
			}
			foreach (var t in _src.transform.children) CopyTree(t.gameObject, g.transform, _map);
			return g;
		}

		static bool Serialized (FieldInfo _f, bool _engine_type) =>
			!_f.IsDefined(typeof(NonSerializedAttribute)) && !_f.IsInitOnly && !_f.IsLiteral && (_f.IsPublic || _engine_type || _f.IsDefined(typeof(SerializeField)))
			&& (_engine_type || SerializableType(_f.FieldType));

		/// <summary>
		/// Any value type counts as serializable here, so a plain struct field is copied even
		/// without [Serializable]; Unity copies a custom struct field only when the struct is
		/// marked [Serializable].
		/// </summary>
		static bool SerializableType (Type _t) =>
			_t.IsPrimitive || _t.IsEnum || _t == typeof(string) || _t.IsValueType || typeof(Object).IsAssignableFrom(_t)
			|| (_t.IsArray && SerializableType(_t.GetElementType()))
			|| (_t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(_t.GetGenericArguments()[0]))
			|| (_t.IsClass && _t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(_t));

		static void CopyFields (object _from, object _to, Dictionary<object, object> _map) {
			for (var t = _from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool engine_type = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f, engine_type)) f.SetValue(_to, Dup(f.GetValue(_from), _map));
			}
		}

		static object Dup (object _v, Dictionary<object, object> _map) {
			switch (_v) {
				// A null stays null in the copy. Unity's serializer instead gives a serialized
				// array or list field an empty collection and a [Serializable] class field a new
				// instance.
				case null: return null;
				case Object o: return _map.TryGetValue(o, out var c) ? c : o;
				case string: return _v;
				case Array a: {
					var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Dup(a.GetValue(i), _map), i);
					return n;
				}
				case IList l when _v.GetType().IsGenericType && _v.GetType().GetGenericTypeDefinition() == typeof(List<>): {
					var n = (IList)Activator.CreateInstance(_v.GetType());
					foreach (var e in l) n.Add(Dup(e, _map));
					return n;
				}
			}
			var type = _v.GetType();
			if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
				var n = Activator.CreateInstance(type, true);
				CopyFields(_v, n, _map);
				return n;
			}
			return _v;
		}
	}
}
