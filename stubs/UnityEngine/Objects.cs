// Stand-in for Unity's engine (UnityEngine): Object with Unity's null rule, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string name_ = "";
		internal bool destroyed;
		public string name {
			get => this is Component c ? c.gameObject.name : name_;
			set { if (this is Component c) c.gameObject.name = value; else name_ = value; }
		}
		internal static bool Dead (Object o) => o is null || o.destroyed;
		public static bool operator == (Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => !Dead(o);
		public override bool Equals (object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode () => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString () => name + " (" + GetType().Name + ")";
		internal Object ShallowCopy () => (Object)MemberwiseClone();

		public static void Destroy (Object _obj) { if (!Dead(_obj)) Engine.doomed.Add(_obj); }
		public static void DestroyImmediate (Object _obj) => Engine.Kill(_obj);
		public static void DontDestroyOnLoad (Object _obj) {
			var g = _obj as GameObject ?? (_obj as Component)?.gameObject;
			// A child object marks its whole root as kept, unlike Unity, which applies this only
			// to root objects and warns otherwise.
			if (g is not null) g.transform.root.gameObject.keep = true;
		}
		public static T[] FindObjectsOfType<T> () where T : Object =>
			typeof(T) == typeof(GameObject) ? Engine.Active().OfType<T>().ToArray() : Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T Instantiate<T> (T _original) where T : Object => (T)Engine.Clone(_original, null, null);
		public static T Instantiate<T> (T _original, Vector3 _position, Quaternion _rotation) where T : Object => (T)Engine.Clone(_original, _position, _rotation);
		public static T Instantiate<T> (T _original, Transform _parent) where T : Object => (T)Engine.Clone(_original, null, null, _parent);
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active_self = true, keep, prefab;
		public Transform transform { get; }
		public string tag = "Untagged";
		public GameObject () : this("New Game Object") { }
		public GameObject (string _name) {
			name = _name;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			Engine.objects.Add(this);
		}
		public GameObject gameObject => this;
		internal bool InScene => !destroyed && !transform.root.gameObject.prefab;
		public bool activeSelf => active_self;
		public bool activeInHierarchy => active_self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive (bool _value) {
			if (active_self == _value) return;
			active_self = _value;
			Engine.Refresh(this);
		}
		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent (Type _type) {
			var c = (Component)Activator.CreateInstance(_type, true);
			c.Attach(this);
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}
		public T GetComponent<T> () => components.OfType<T>().FirstOrDefault();
		public Component GetComponent (Type _type) => components.FirstOrDefault(_type.IsInstanceOfType);
		public Component GetComponent (string _type) => components.FirstOrDefault(c => c.GetType().Name == _type);
		public T[] GetComponents<T> () => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T> () => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T> (bool _include_inactive = false) =>
			Engine.Tree(this).Where(g => _include_inactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
		public T GetComponentInParent<T> () {
			for (var t = transform; t is not null; t = t.parent_) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		/// <summary>
		/// Only exact names are matched, unlike Unity's GameObject.Find, which also follows names
		/// with '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find (string _name) => Engine.Active().FirstOrDefault(g => g.name == _name);
		public bool CompareTag (string _tag) => tag == _tag;
		public void SendMessage (string _method, object _arg = null) => Engine.Send(this, _method, _arg);
	}

	public class Component : Object {
		GameObject game_object;
		public GameObject gameObject => game_object;
		public Transform transform => game_object.transform;
		public string tag { get => game_object.tag; set => game_object.tag = value; }
		internal virtual void Attach (GameObject _go) { game_object = _go; }
		public T GetComponent<T> () => game_object.GetComponent<T>();
		public Component GetComponent (Type _type) => game_object.GetComponent(_type);
		public Component GetComponent (string _type) => game_object.GetComponent(_type);
		public T[] GetComponents<T> () => game_object.GetComponents<T>();
		public T GetComponentInChildren<T> () => game_object.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T> (bool _include_inactive = false) => game_object.GetComponentsInChildren<T>(_include_inactive);
		public T GetComponentInParent<T> () => game_object.GetComponentInParent<T>();
		public bool CompareTag (string _tag) => game_object.tag == _tag;
		public void SendMessage (string _method, object _arg = null) => Engine.Send(game_object, _method, _arg);
	}

	public class Behaviour : Component {
		bool enabled_ = true;
		public bool enabled {
			get => enabled_;
			set { if (enabled_ == value) return; enabled_ = value; if (gameObject is not null) Engine.Refresh(gameObject); }
		}
		public bool isActiveAndEnabled => enabled_ && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, on, started;
		public MonoBehaviour () { }
		public static void print (object _message) => Debug.Log(_message);
	}

	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Vector3 lp, le, ls = Vector3.one;
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get => parent_; set => SetParent(value); }
		public void SetParent (Transform _parent, bool _world_stays = true) {
			Vector3 p = position, e = eulerAngles, s = lossyScale;
			parent_?.children.Remove(this);
			parent_ = _parent;
			_parent?.children.Add(this);
			if (_world_stays) {
				position = p;
				eulerAngles = e;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				ls = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
			Engine.Refresh(gameObject);
		}
		public Transform root => parent_ is null ? this : parent_.root;
		public bool IsChildOf (Transform _parent) => this == _parent || (parent_ is not null && parent_.IsChildOf(_parent));
		public int childCount => children.Count;
		public Transform GetChild (int _index) => children[_index];
		public IEnumerator GetEnumerator () => children.ToArray().GetEnumerator();
		public Transform Find (string _path) {
			Transform t = this;
			foreach (var part in _path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => Quaternion.Euler(le).eulerAngles; set => le = value; }
		public Quaternion localRotation { get => Quaternion.Euler(le); set => le = value.eulerAngles; }
		public Vector3 lossyScale => parent_ is null ? ls : Vector3.Scale(parent_.lossyScale, ls);
		/// <summary>
		/// World rotation is the plain sum of the euler angles up the parent chain, unlike Unity,
		/// which composes rotations as quaternions.
		/// </summary>
		Vector3 WorldEuler => parent_ is null ? le : parent_.WorldEuler + le;
		public Vector3 eulerAngles {
			get => Quaternion.Euler(WorldEuler).eulerAngles;
			set => le = parent_ is null ? value : value - parent_.WorldEuler;
		}
		public Quaternion rotation { get => Quaternion.Euler(WorldEuler); set => eulerAngles = value.eulerAngles; }
		public Vector3 position {
			get => parent_ is null ? lp : parent_.TransformPoint(lp);
			set => lp = parent_ is null ? value : parent_.InverseTransformPoint(value);
		}
		public Vector3 TransformPoint (Vector3 _p) {
			// Points turn only about the z axis, so x and y rotations have no effect on positions,
			// unlike Unity, which applies the full 3D rotation.
			Vector3 p = Mathf.RotateZ(Vector3.Scale(_p, ls), le.z) + lp;
			return parent_ is null ? p : parent_.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint (Vector3 _p) {
			if (parent_ is not null) _p = parent_.InverseTransformPoint(_p);
			Vector3 p = Mathf.RotateZ(_p - lp, -le.z);
			return new Vector3(p.x / ls.x, p.y / ls.y, ls.z == 0 ? p.z : p.z / ls.z);
		}
		public void Translate (float _x, float _y, float _z) => Translate(new Vector3(_x, _y, _z));
		public void Translate (Vector3 _delta) => position += Mathf.RotateZ(_delta, WorldEuler.z);
		public void Rotate (float _x, float _y, float _z) => le += new Vector3(_x, _y, _z);
		public void Rotate (Vector3 _euler) => le += _euler;
		public void RotateAround (Vector3 _point, Vector3 _axis, float _angle) {
			// Only the sign of the axis's z decides the direction, so every axis acts as the z
			// axis, unlike Unity, which turns around any axis.
			float a = _axis.z < 0 ? -_angle : _angle;
			position = _point + Mathf.RotateZ(position - _point, a);
			le.z += a;
		}
	}
}
