/// <summary>
/// Mutable integer rectangle stored as its four edge coordinates.
/// </summary>
public class RectInt
{
	public int left;
	public int top;
	public int right;
	public int bottom;

	public RectInt(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
}
