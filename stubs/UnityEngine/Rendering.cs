// Stand-in for the Unity engine's Mesh, MeshFilter, Renderer, MeshRenderer, Material and Shader: geometry and material data only, nothing is drawn.
using System;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[] m_Triangles = new int[0];

		// The getters return copies, as in the engine.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value != null ? (Color[])value.Clone() : new Color[0]; } }
		/// Assigning triangles recalculates the bounds, as in the engine.
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; RecalculateBounds(); } }
		public Bounds bounds { get; set; }

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		public void Clear() {
			m_Vertices = new Vector3[0];
			m_Uv = new Vector2[0];
			m_Colors = new Color[0];
			m_Triangles = new int[0];
			bounds = new Bounds();
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component {
		[NonSerialized] Material ownMaterial;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		/// Reading it gives this renderer its own copy of the shared material the first time, as in the engine.
		public Material material {
			get {
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, ownMaterial)) {
					ownMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
					sharedMaterial = ownMaterial;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }

		/// The mesh's bounds through the transform as a world AABB; no mesh gives a point at the transform position.
		public Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				Mesh m = filter != null ? filter.sharedMesh : null;
				return m != null ? m.bounds.Through(localToWorldMatrix) : new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer {}
}
