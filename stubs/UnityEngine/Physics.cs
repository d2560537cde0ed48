// Stand-in for the Unity engine's Physics raycasts and box colliders: a ray hits the nearest enabled BoxCollider of an active scene object.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled { get; set; } = true;

		/// World-space axis-aligned bounds.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return new Bounds(center, size).Through(transform.localToWorldMatrix); } }

		// Slab test in the collider's local space; t stays the world distance because the direction is transformed with it.
		internal override bool Raycast(Ray ray, out float distance) {
			distance = 0;
			Matrix4x4 toLocal = transform.localToWorldMatrix.inverse;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (di == 0f) {
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			// A ray starting inside a collider does not hit it, as in the engine.
			if (near > far || near < 0f || float.IsInfinity(near))
				return false;
			distance = near;
			return true;
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>()) {
				float t;
				if (c.enabled && c.gameObject.activeInHierarchy && c.Raycast(ray, out t) && (hit ? t < best : t <= best)) {
					best = t;
					hit = true;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
				}
			}
			return hit;
		}
	}
}
