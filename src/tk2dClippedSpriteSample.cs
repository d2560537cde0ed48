using UnityEngine;

/// <summary>
/// This is a sample for how to create a clipped sprite.
/// This script is inheriting tk2dBaseSprite and implements its own buildup
/// of geometry and also UV's. This is the most simple way to implement a 
/// sprite with custom geometry and UV layout.
/// </summary>
[AddComponentMenu("2D Toolkit/Sprite/tk2dClippedSpriteSample")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class tk2dClippedSpriteSample: tk2dBaseSprite
{
	/// <summary>
	/// Clip corners are fractions of the sprite from 0 to 1; the setters clamp them but direct
	/// writes to these public fields do not.
	/// </summary>
	public Vector2 _clipBottomLeft = new Vector2(0.0f, 0.0f);
	public Vector2 _clipTopRight = new Vector2(1.0f, 1.0f);

	public Vector2 clipBottomLeft
	{
		get { return _clipBottomLeft; }
		set
		{
			// Build runs only when the value differs, and the comparison uses the unclamped value,
			// so setting 1.5 twice rebuilds twice.
			if (value != _clipBottomLeft)
			{
				_clipBottomLeft = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				Build();
			}
		}
	}

	public Vector2 clipTopRight
	{
		get { return _clipTopRight; }
		set
		{
			if (value != _clipTopRight)
			{
				_clipTopRight = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				Build();
			}
		}
	}


	private Mesh mesh;
	private Vector2[] meshUvs;
	private Vector3[] meshVertices;
	private Color[] meshColors;
	private int[] meshIndices;

	new void Awake()
	{
		base.Awake();

		// DontSave keeps the runtime mesh out of the scene file, which matters since this also
		// runs in edit mode.
		mesh = new Mesh();
		mesh.hideFlags = HideFlags.DontSave;
		GetComponent<MeshFilter>().mesh = mesh;

		if (Collection)
		{
			// Check spriteId
			if (_spriteId < 0 || _spriteId >= Collection.Count)
			{
				_spriteId = 0;
			}

			Build();
		}
	}

	/// <summary>
	/// Destroy called when application is shutting down etc.
	/// </summary>
	protected void OnDestroy()
	{
		if (mesh)
		{
			Object.Destroy(mesh);
		}
	}

	/// <summary>
	/// Fills the vertex colors.
	/// </summary>
	protected void SetColors(Color[] dest)
	{
		Color c = _color;
		// With premultiplied alpha the colour channels are scaled by alpha to match how the
		// collection's textures are blended.
		if (collectionInst.premultipliedAlpha)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}

		for (int i = 0; i < dest.Length; ++i)
		{
			dest[i] = c;
		}
	}

	/// <summary>
	/// Computes the clipped vertices and UVs.
	/// </summary>
	protected void SetGeometry(Vector3[] vertices, Vector2[] uvs)
	{
		// Works on the member arrays meshVertices and meshUvs; the parameters are only used in the
		// non-quad branch.
		tk2dSpriteDefinition def = collectionInst.spriteDefinitions[spriteId];

		// Only a four-vertex quad can be clipped; positions 0 and 3 are taken as opposite corners.
		if (def.positions.Length == 4)
		{
			// Interpolates between the corners by the clip fractions, e.g. positions x from -1 to
			// 1 with clip 0.25 gives -0.5 before scaling.
			Vector3 p0 = new Vector3(Mathf.Lerp(def.positions[0].x, def.positions[3].x, _clipBottomLeft.x) * _scale.x,
			                         Mathf.Lerp(def.positions[0].y, def.positions[3].y, _clipBottomLeft.y) * _scale.y,
			                         def.positions[0].z * _scale.z);

			Vector3 p1 = new Vector3(Mathf.Lerp(def.positions[0].x, def.positions[3].x, clipTopRight.x) * _scale.x,
			                         Mathf.Lerp(def.positions[0].y, def.positions[3].y, clipTopRight.y) * _scale.y,
			                         def.positions[0].z * _scale.z);

			meshVertices[0] = new Vector3(p0.x, p0.y, p0.z);
			meshVertices[1] = new Vector3(p1.x, p0.y, p0.z);
			meshVertices[2] = new Vector3(p0.x, p1.y, p0.z);
			meshVertices[3] = new Vector3(p1.x, p1.y, p0.z);

			var flipped = def.flipped;
			// For flipped sprites the atlas stores the image rotated, so the x clip drives the uv
			// y axis and vice versa.
			if (flipped != tk2dSpriteDefinition.FlipMode.None)
			{
				Vector2 uv0 = new Vector2(Mathf.Lerp(def.uvs[0].x, def.uvs[3].x, _clipBottomLeft.y), Mathf.Lerp(def.uvs[0].y, def.uvs[3].y, _clipBottomLeft.x));
				Vector2 uv1 = new Vector2(Mathf.Lerp(def.uvs[0].x, def.uvs[3].x, clipTopRight.y), Mathf.Lerp(def.uvs[0].y, def.uvs[3].y, clipTopRight.x));

				meshUvs[0] = new Vector2(uv0.x, uv0.y);
				meshUvs[1] = new Vector2(uv0.x, uv1.y);
				meshUvs[2] = new Vector2(uv1.x, uv0.y);
				meshUvs[3] = new Vector2(uv1.x, uv1.y);
			}
			else
			{
				Vector2 uv0 = new Vector2(Mathf.Lerp(def.uvs[0].x, def.uvs[3].x, _clipBottomLeft.x), Mathf.Lerp(def.uvs[0].y, def.uvs[3].y, _clipBottomLeft.y));
				Vector2 uv1 = new Vector2(Mathf.Lerp(def.uvs[0].x, def.uvs[3].x, clipTopRight.x), Mathf.Lerp(def.uvs[0].y, def.uvs[3].y, clipTopRight.y));

				meshUvs[0] = new Vector2(uv0.x, uv0.y);
				meshUvs[1] = new Vector2(uv1.x, uv0.y);
				meshUvs[2] = new Vector2(uv0.x, uv1.y);
				meshUvs[3] = new Vector2(uv1.x, uv1.y);
			}
		}
		else
		{
			for (int i = 0; i < vertices.Length; ++i)
			{
				vertices[i] = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Rebuilds the mesh.
	/// </summary>
	public override void Build()
	{
		// Arrays are reallocated on every build and always hold four entries.
		meshUvs = new Vector2[4];
		meshVertices = new Vector3[4];
		meshColors = new Color[4];

		SetGeometry(meshVertices, meshUvs);
		SetColors(meshColors);

		if (mesh == null)
		{
			mesh = new Mesh();
			mesh.hideFlags = HideFlags.DontSave;
		}
		else
		{
			// Clearing first lets the new vertex, colour and uv arrays be assigned without length
			// mismatches against the old triangles.
			mesh.Clear();
		}
		mesh.vertices = meshVertices;
		mesh.colors = meshColors;
		mesh.uv = meshUvs;

		// We need to calculate triangles here, but that is fairly easy because the setup is very basic.
		mesh.triangles = new int[] { 0, 3, 1, 2, 3, 0 };
		mesh.RecalculateBounds();

		GetComponent<MeshFilter>().mesh = mesh;

		UpdateMaterial();
	}

	protected override void UpdateGeometry()
	{
		UpdateGeometryImpl();
	}

	/// <summary>
	/// Updates the colors.
	/// </summary>
	protected override void UpdateColors()
	{
		UpdateColorsImpl();
	}

	/// <summary>
	/// Updates the vertices.
	/// </summary>
	protected override void UpdateVertices()
	{
		UpdateGeometryImpl();
	}

	protected void UpdateColorsImpl()
	{
		// An empty or missing colour array means no build has run yet, so a full build is done
		// instead.
		if (meshColors == null || meshColors.Length == 0)
		{
			Build();
		}
		else
		{
			SetColors(meshColors);
			mesh.colors = meshColors;
		}
	}

	/// <summary>
	/// Updates the geometry data.
	/// </summary>
	protected void UpdateGeometryImpl()
	{
		if (meshVertices == null || meshVertices.Length == 0)
		{
			Build();
		}
		else
		{
			SetGeometry(meshVertices, meshUvs);
			mesh.vertices = meshVertices;
			mesh.uv = meshUvs;
			mesh.RecalculateBounds();
		}
	}

	/// <summary>
	/// Updates the material.
	/// </summary>
	protected override void UpdateMaterial()
	{
		// Compares sharedMaterial so reading it does not create a material instance; assigning
		// .material only when it differs.
		if (GetComponent<Renderer>().sharedMaterial != collectionInst.spriteDefinitions[spriteId].material)
		{
			GetComponent<Renderer>().material = collectionInst.spriteDefinitions[spriteId].material;
		}
	}

	/// <summary>
	/// Gets the current vertex count.
	/// </summary>
	/// <returns>The number of vertices</returns>
	protected override int GetCurrentVertexCount()
	{
		// Don't go by number of allocated vertices, unlikely in the sample
		return 4;
	}
}
