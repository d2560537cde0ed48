using UnityEngine;

/// <summary>
/// Draws a background split into tilesColumns x tilesRows textures. It is scaled to cover the whole
/// screen at the base aspect ratio, centred, with any overflow cropped.
/// </summary>
public class TiledAutoscaledBg : CheckedMonoBehaviour
{
	
	public float baseBgWidth = 4096f;

	
	public float baseBgHeight = 3072f;

	
	public int tilesColumns = 2;

	
	public int tilesRows = 1;

	
	private int numTiles;

	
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

	
	private void DetermineBgSize()
	{
		int width = Screen.width;
		int num = Screen.height;
		this.ApplyWorkaroundForIOSScreenRotationBug(ref width, ref num);
		this.bgWidth = (float)width;
		// This is a cover fit. With the 4096x3072 base on a 1920x1080 screen, the height is
		// 1920*3072/4096 = 1440, which is at least 1080, so the width stays 1920 and bgTop = 540 -
		// 720 = -180.
		this.bgHeight = this.bgWidth * this.baseBgHeight / this.baseBgWidth;
		if (this.bgHeight < (float)num)
		{
			this.bgHeight = (float)num;
			this.bgWidth = this.bgHeight * this.baseBgWidth / this.baseBgHeight;
		}
		this.bgLeft = (float)width * 0.5f - this.bgWidth * 0.5f;
		this.bgTop = (float)num * 0.5f - this.bgHeight * 0.5f;
		this.wasBgSizeDetermined = true;
	}

	
	private void ApplyWorkaroundForIOSScreenRotationBug(ref int screenWidth, ref int screenHeight)
	{
		// The swap happens only for a landscape base on iPhone when the reported size is portrait,
		// so portrait backgrounds are left alone.
		if (this.baseBgWidth > this.baseBgHeight && Application.platform == RuntimePlatform.IPhonePlayer && screenWidth < screenHeight)
		{
			Debug.Log("Applying workaround for Unity bug on iOS: screen orientation was falsely reported as portrait");
			int num = screenWidth;
			screenWidth = screenHeight;
			screenHeight = num;
		}
	}

	
	private void InitBgTiles()
	{
		this.rectBgTiles = new Rect[this.numTiles];
		float num = this.bgWidth / (float)this.tilesColumns;
		float num2 = this.bgHeight / (float)this.tilesRows;
		int num3 = 0;
		// Rects are filled row by row, so texBgTiles[row * tilesColumns + column] must hold the
		// matching tile.
		for (int i = 0; i < this.tilesRows; i++)
		{
			for (int j = 0; j < this.tilesColumns; j++)
			{
				this.rectBgTiles[num3] = new Rect(this.bgLeft + num * (float)j, this.bgTop + num2 * (float)i, num, num2);
				num3++;
			}
		}
	}

	
	/// <summary>
	/// Maps a rect given in base background pixels to screen pixels using the same scale and offset
	/// as the tiles.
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
		// A higher depth draws behind GUI elements that have a lower depth.
		GUI.depth = 100;
		for (int i = 0; i < this.numTiles; i++)
		{
			GUI.DrawTexture(this.rectBgTiles[i], this.texBgTiles[i]);
		}
	}
}
