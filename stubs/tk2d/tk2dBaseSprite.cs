// Stand-in for 2D Toolkit's tk2dBaseSprite: a sprite of a collection that builds its quad mesh
// (definition positions times scale, vertex colours) into its MeshFilter.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected tk2dSpriteCollectionData collection;
	[SerializeField] protected int _spriteId = 0;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;

	private Mesh mesh;

	public tk2dSpriteCollectionData Collection { get { return collection; } }
	public tk2dSpriteCollectionData collectionInst { get { return collection; } }
	public tk2dSpriteDefinition CurrentSprite { get { return collection.spriteDefinitions[_spriteId]; } }

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; Build(); }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; UpdateColors(); }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; UpdateVertices(); }
	}

	public bool FlipX
	{
		get { return _scale.x < 0; }
		set { scale = new Vector3(Mathf.Abs(_scale.x) * (value ? -1 : 1), _scale.y, _scale.z); }
	}

	public bool FlipY
	{
		get { return _scale.y < 0; }
		set { scale = new Vector3(_scale.x, Mathf.Abs(_scale.y) * (value ? -1 : 1), _scale.z); }
	}

	protected void Awake()
	{
		// An out-of-range id is left for a subclass's own check.
		if (collection && _spriteId >= 0 && _spriteId < collection.Count) {
			Build();
		}
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		Build();
	}

	/// <summary>The definition's local bounds times scale (sizes stay positive when flipped).</summary>
	public Bounds GetBounds()
	{
		Vector3[] b = CurrentSprite.boundsData;
		return new Bounds(new Vector3(b[0].x * _scale.x, b[0].y * _scale.y, b[0].z * _scale.z),
			new Vector3(b[1].x * Mathf.Abs(_scale.x), b[1].y * Mathf.Abs(_scale.y), b[1].z * Mathf.Abs(_scale.z)));
	}

	public virtual void Build()
	{
		if (!collection) {
			return;
		}
		tk2dSpriteDefinition def = CurrentSprite;
		var vertices = new Vector3[def.positions.Length];
		var colors = new Color[def.positions.Length];
		for (int i = 0; i < vertices.Length; ++i) {
			vertices[i] = new Vector3(def.positions[i].x * _scale.x, def.positions[i].y * _scale.y, def.positions[i].z * _scale.z);
			// Each vertex gets _color as it is. 2D Toolkit multiplies r, g and b by alpha for a
			// collection with premultipliedAlpha; this stub ignores that flag.
			colors[i] = _color;
		}
		if (mesh == null) {
			mesh = new Mesh();
		} else {
			mesh.Clear();
		}
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.uv = def.uvs;
		mesh.triangles = def.indices;
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
		UpdateMaterial();
	}

	/// <summary>
	/// Every update rebuilds the whole mesh here, where 2D Toolkit rewrites only the changed data
	/// of the existing mesh.
	/// </summary>
	protected virtual void UpdateGeometry() { Build(); }
	protected virtual void UpdateColors() { Build(); }
	protected virtual void UpdateVertices() { Build(); }

	protected virtual void UpdateMaterial()
	{
		if (collection) {
			GetComponent<Renderer>().sharedMaterial = CurrentSprite.material;
		}
	}

	protected virtual int GetCurrentVertexCount()
	{
		return CurrentSprite.positions.Length;
	}
}
