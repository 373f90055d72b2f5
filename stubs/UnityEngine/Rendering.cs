// Stand-in for Unity's engine (UnityEngine): renderers, sprites, textures with real pixels, meshes, materials and the
// orthographic Camera. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		/// <summary>
		/// Both names give the same material, unlike Unity, where reading material makes a
		/// per-renderer copy.
		/// </summary>
		public Material sharedMaterial { get => material; set => material = value; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		// Sprite size times the world scale, centred on the object (sprites pivot at their centre).
		public override Bounds bounds {
			get {
				Vector2 s = sprite == null ? Vector2.zero : sprite.size;
				Vector3 sc = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x * sc.x), Math.Abs(s.y * sc.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer {
		Vector3[] points = new Vector3[0];
		public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public void SetPositions (Vector3[] _positions) { for (int i = 0; i < points.Length && i < _positions.Length; i++) points[i] = _positions[i]; }
		public void SetPosition (int _index, Vector3 _position) => points[_index] = _position;
		public Vector3 GetPosition (int _index) => points[_index];
	}

	public sealed class MeshFilter : Component {
		public Mesh mesh { get; set; }
		/// <summary>
		/// Both names give the same mesh, unlike Unity, where reading mesh makes a per-filter copy.
		/// </summary>
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public sealed class Mesh : Object {
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
		public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
		public Bounds bounds { get; private set; }
		public void RecalculateBounds () {
			if (verts.Length == 0) { bounds = default; return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (var v in verts) {
				lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
				hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
			}
			bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
		}
		/// <summary>
		/// No normals are computed here, unlike Unity, which builds them from the triangles.
		/// </summary>
		public void RecalculateNormals () { }
	}

	public class Material : Object {
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public Color color { get; set; } = Color.white;
		public Material () { name = "Default"; }
		public Material (Material _source) { name = _source.name; color = _source.color; ints = new Dictionary<string, int>(_source.ints); }
		public void SetInt (string _name, int _value) => ints[_name] = _value;
		public int GetInt (string _name) => ints.TryGetValue(_name, out var v) ? v : 0;
	}

	public sealed class Sprite : Object {
		public Texture2D texture { get; }
		public float pixelsPerUnit { get; }
		internal Sprite (Texture2D _texture, float _ppu) { texture = _texture; pixelsPerUnit = _ppu; }
		internal Vector2 size => new Vector2(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit);
		public Bounds bounds => new Bounds(Vector3.zero, size);
		public static Sprite Create (Texture2D _texture, float _ppu = 100) => new Sprite(_texture, _ppu);
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	// A real Color32 pixel array, row by row from the bottom.
	public sealed class Texture2D : Texture {
		Color32[] pixels;
		public Texture2D (int _width, int _height) { width = _width; height = _height; pixels = new Color32[_width * _height]; }
		public Color32[] GetPixels32 () => (Color32[])pixels.Clone();
		public void SetPixels32 (Color32[] _pixels) => Array.Copy(_pixels, pixels, Math.Min(_pixels.Length, pixels.Length));
		int Index (int _x, int _y) => Math.Clamp(_y, 0, height - 1) * width + Math.Clamp(_x, 0, width - 1);
		public Color GetPixel (int _x, int _y) => pixels[Index(_x, _y)];
		public void SetPixel (int _x, int _y, Color _color) { if (_x >= 0 && _y >= 0 && _x < width && _y < height) pixels[Index(_x, _y)] = _color; }
		public void Apply () { }
	}

	// Orthographic, looking along +z; the first camera added becomes Camera.main unless the host sets one.
	public sealed class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5;
		public bool orthographic { get; set; } = true;
		public Color backgroundColor { get; set; }
		public float aspect => Screen.width / (float)Screen.height;
		internal override void Attach (GameObject _go) { base.Attach(_go); if (Dead(Engine.main_camera)) Engine.main_camera = this; }
		public static Camera main {
			get {
				var c = Engine.main_camera;
				return !Dead(c) && c.gameObject.InScene ? c : Engine.Active().SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(x => x.tag == "MainCamera");
			}
		}
		float PixelsPerUnit => Screen.height / (2 * orthographicSize);
		/// <summary>
		/// The camera's rotation is ignored and only orthographic mapping is used, unlike Unity,
		/// which applies the full projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint (Vector3 _screen) {
			Vector3 p = transform.position;
			return new Vector3(p.x + (_screen.x - Screen.width / 2f) / PixelsPerUnit, p.y + (_screen.y - Screen.height / 2f) / PixelsPerUnit, p.z + _screen.z);
		}
		public Vector3 WorldToScreenPoint (Vector3 _world) {
			Vector3 p = transform.position;
			return new Vector3((_world.x - p.x) * PixelsPerUnit + Screen.width / 2f, (_world.y - p.y) * PixelsPerUnit + Screen.height / 2f, _world.z - p.z);
		}
	}
}

namespace UnityEngine.Rendering {
	public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}
