// Stand-in for Unity's engine (UnityEngine): 2D colliders as boxes from their transform, ray picking and trigger
// enter/exit between overlapping colliders. Not a physics engine: nothing moves or collides.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		protected virtual Vector2[] Corners => new Vector2[0];
		// World-space box around the collider's corners.
		public Bounds bounds {
			get {
				var pts = Corners.Select(c => transform.TransformPoint(c + offset)).ToArray();
				if (pts.Length == 0) return new Bounds(transform.position, Vector3.zero);
				float x0 = pts.Min(p => p.x), x1 = pts.Max(p => p.x), y0 = pts.Min(p => p.y), y1 = pts.Max(p => p.y);
				return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0));
			}
		}
		public bool OverlapPoint (Vector2 _point) => bounds.Contains2D(_point.x, _point.y);
		// A new collider takes the size of the object's sprite, as in Unity.
		protected Vector2 SpriteSize () {
			var sr = gameObject.GetComponent<SpriteRenderer>();
			return sr != null && sr.sprite != null ? sr.sprite.size : Vector2.one;
		}
	}

	public sealed class BoxCollider2D : Collider2D {
		public Vector2 size { get; set; } = Vector2.one;
		internal override void Attach (GameObject _go) { base.Attach(_go); size = SpriteSize(); }
		protected override Vector2[] Corners => new[] { new Vector2(-size.x / 2, -size.y / 2), new Vector2(size.x / 2, -size.y / 2), new Vector2(size.x / 2, size.y / 2), new Vector2(-size.x / 2, size.y / 2) };
	}

	public sealed class PolygonCollider2D : Collider2D {
		public Vector2[] points { get; set; }
		internal override void Attach (GameObject _go) {
			base.Attach(_go);
			Vector2 s = SpriteSize() / 2;
			points = new[] { new Vector2(-s.x, -s.y), new Vector2(s.x, -s.y), new Vector2(s.x, s.y), new Vector2(-s.x, s.y) };
		}
		protected override Vector2[] Corners => points ?? new Vector2[0];
	}

	public sealed class CircleCollider2D : Collider2D {
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// A circle is tested as its square bounding box, unlike Unity, which uses the true circle.
		/// </summary>
		protected override Vector2[] Corners => new[] { new Vector2(-radius, -radius), new Vector2(radius, radius) };
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public class Physics2D {
		internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders () => Engine.Active().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();

		// Enabled colliders under the ray's x,y, nearest first along the ray's z direction.
		public static RaycastHit2D[] GetRayIntersectionAll (Ray _ray) {
			// Only the ray origin's x and y are tested, and the hit point is that origin, unlike
			// Unity, which follows the 3D ray and reports the contact point.
			float dir = _ray.direction.z >= 0 ? 1 : -1;
			return Colliders().Where(c => c.bounds.Contains2D(_ray.origin.x, _ray.origin.y) && (c.transform.position.z - _ray.origin.z) * dir >= 0)
				.Select(c => new RaycastHit2D { collider = c, point = _ray.origin, distance = Math.Abs(c.transform.position.z - _ray.origin.z) })
				.OrderBy(h => h.distance).ToArray();
		}

		internal static void Triggers () {
			var cs = Colliders();
			var now = new HashSet<(Collider2D, Collider2D)>();
			// Trigger pairs need no Rigidbody2D here, unlike Unity, where one of the two colliders
			// must have one.
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
					if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].gameObject != cs[j].gameObject && cs[i].bounds.Overlaps2D(cs[j].bounds))
						now.Add((cs[i], cs[j]));
			foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) {
				touching.Remove((a, b));
				Engine.Send(a.gameObject, "OnTriggerExit2D", b);
				Engine.Send(b.gameObject, "OnTriggerExit2D", a);
			}
			foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) {
				touching.Add((a, b));
				Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
				Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
			}
		}
	}
}
