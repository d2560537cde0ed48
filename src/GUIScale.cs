/*
 * Computes a UI scale against a 480x320 reference once and caches it until Reset: 960x640 (ratio
 * 1.5) gives 960/480 = 2, and 1136x640 (ratio 1.775) gives 640/320 = 2.
 */
using UnityEngine;

static public class GUIScale
{
	public static float Scale
	{
		get
		{
			if (cachedScale < 0.0f)
			{
				float fMin = Mathf.Min(Screen.width, Screen.height);
				float fMax = Mathf.Max(Screen.width, Screen.height);
				if (fMax / fMin > 1.5f)
				{
					// wide format
					cachedScale = fMin / 320;
				}
				else
				{
					// squarish format
					cachedScale = fMax / 480;
				}
			}
			return cachedScale;
		}
	}
	
	public static void Reset()
	{
		cachedScale = -1.0f;
	}
	
	private static float cachedScale = -1.0f;
}
