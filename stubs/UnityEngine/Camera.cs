// Stand-in for the Unity engine's Camera: an orthographic view of the screen's size, honouring the camera transform, for screen/world conversions.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;

		public float aspect { get { return Screen.width / (float)Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// The first enabled camera of an active scene object.
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy)
						return c;
				return null;
			}
		}

		Vector3 right { get { return transform.rotation * Vector3.right; } }
		Vector3 up { get { return transform.rotation * Vector3.up; } }
		Vector3 forward { get { return transform.rotation * Vector3.forward; } }

		/// Viewport (0..1, origin bottom left) with z as distance along the view direction.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 d = position - transform.position;
			return new Vector3(Vector3.Dot(d, right) / (orthographicSize * aspect) * 0.5f + 0.5f,
				Vector3.Dot(d, up) / orthographicSize * 0.5f + 0.5f, Vector3.Dot(d, forward));
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			return transform.position + right * ((position.x - 0.5f) * 2f * orthographicSize * aspect)
				+ up * ((position.y - 0.5f) * 2f * orthographicSize) + forward * position.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		/// Starts on the near plane under the pixel (origin bottom left) and looks along the camera's forward.
		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), forward);
		}
	}
}
