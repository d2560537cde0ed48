/*
 * Fills the screen with a background image split into a grid of textures. The image is scaled to
 * cover the screen with its base aspect ratio kept, and centered so any overflow is cropped
 * equally on both sides. OnAwake computes the scaled size and offset, then the tile rectangles,
 * which OnGUI draws behind other GUI. GetRectFromBaseRect maps positions given in base image
 * pixels onto the same scaled image.
 */
using UnityEngine;

public class TiledAutoscaledBg : CheckedMonoBehaviour
{
	
	/// <summary>
	/// The base size sets the aspect ratio and the coordinate space used by GetRectFromBaseRect.
	/// </summary>
	public float baseBgWidth = 4096f;

	
	public float baseBgHeight = 3072f;

	
	public int tilesColumns = 2;

	
	public int tilesRows = 1;

	
	private int numTiles;

	
	/// <summary>
	/// Ordered row by row to match rectBgTiles: index = row * tilesColumns + column.
	/// </summary>
	public Texture2D[] texBgTiles;

	
	private Rect[] rectBgTiles;

	
	private float bgWidth;

	
	private float bgHeight;

	
	private float bgLeft;

	
	private float bgTop;

	
	private bool wasBgSizeDetermined;

	
	protected override void OnAwake()
	{
		this.numTiles = this.tilesColumns * this.tilesRows;
		if (this.texBgTiles.Length < this.numTiles)
		{
			Debug.LogError("texBgTiles must have at least " + this.numTiles + " tiles!");
		}
		base.OnAwake();
		this.DetermineBgSize();
		this.InitBgTiles();
	}

	
	/// <summary>
	/// Fits the width first and, if the image is then shorter than the screen, fits the height
	/// instead. For a 1920x1080 screen and a 4096x3072 base, the height becomes 1440 and bgTop
	/// becomes -180, so 180 pixels are cut off at the top and at the bottom.
	/// </summary>
	private void DetermineBgSize()
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		this.ApplyWorkaroundForIOSScreenRotationBug(ref screenWidth, ref screenHeight);
		this.bgWidth = screenWidth;
		this.bgHeight = this.bgWidth * this.baseBgHeight / this.baseBgWidth;
		if (this.bgHeight < screenHeight)
		{
			this.bgHeight = screenHeight;
			this.bgWidth = this.bgHeight * this.baseBgWidth / this.baseBgHeight;
		}
		this.bgLeft = screenWidth * 0.5f - this.bgWidth * 0.5f;
		this.bgTop = screenHeight * 0.5f - this.bgHeight * 0.5f;
		this.wasBgSizeDetermined = true;
	}

	
	/// <summary>
	/// Swaps the reported dimensions only for a landscape base image on iOS when the width is less
	/// than the height.
	/// </summary>
	private void ApplyWorkaroundForIOSScreenRotationBug(ref int screenWidth, ref int screenHeight)
	{
		if (this.baseBgWidth > this.baseBgHeight && Application.platform == RuntimePlatform.IPhonePlayer && screenWidth < screenHeight)
		{
			Debug.Log("Applying workaround for Unity bug on iOS: screen orientation was falsely reported as portrait");
			int reportedWidth = screenWidth;
			screenWidth = screenHeight;
			screenHeight = reportedWidth;
		}
	}

	
	private void InitBgTiles()
	{
		this.rectBgTiles = new Rect[this.numTiles];
		float tileWidth = this.bgWidth / this.tilesColumns;
		float tileHeight = this.bgHeight / this.tilesRows;
		int tileIndex = 0;
		for (int i = 0; i < this.tilesRows; i++)
		{
			for (int j = 0; j < this.tilesColumns; j++)
			{
				this.rectBgTiles[tileIndex] = new Rect(this.bgLeft + tileWidth * j, this.bgTop + tileHeight * i, tileWidth, tileHeight);
				tileIndex++;
			}
		}
	}

	
	/// <summary>
	/// Scales by bgWidth / baseBgWidth and adds the offset; in the example above, base x 2048 maps
	/// to 960. Determines the size itself if called before OnAwake.
	/// </summary>
	public Rect GetRectFromBaseRect(Rect rectBase)
	{
		if (!this.wasBgSizeDetermined)
		{
			this.DetermineBgSize();
		}
		float xMin = rectBase.xMin / this.baseBgWidth * this.bgWidth + this.bgLeft;
		float yMin = rectBase.yMin / this.baseBgHeight * this.bgHeight + this.bgTop;
		float width = rectBase.width / this.baseBgWidth * this.bgWidth;
		float height = rectBase.height / this.baseBgHeight * this.bgHeight;
		return new Rect(xMin, yMin, width, height);
	}

	
	private void OnGUI()
	{
		// A higher GUI.depth is drawn further back, so this stays behind GUI with lower depth
		// values.
		GUI.depth = 100;
		for (int i = 0; i < this.numTiles; i++)
		{
			GUI.DrawTexture(this.rectBgTiles[i], this.texBgTiles[i]);
		}
	}
}
