/// <summary>
/// Static build flags; ScreenshotsMaker reads FOR_SCREENSHOTS to decide whether it survives.
/// </summary>
public static class GameVersion
{
	public static bool RELEASE = true;
	public static bool WITH_CHEATS = true;
	public static bool DEMO = true;
	public static bool SHOW_AD_BANNER_IN_DEMO = true;
	public static bool FOR_SCREENSHOTS = false;
}
