/*
 * Holds the music and sound on/off flags, reading them from PlayerPrefs once on the first get and
 * writing each set straight back to PlayerPrefs.
 */
using UnityEngine;

public static class MyAudioSettings {

	// -------------------------------------------------------------------------------------------
	// Public variables
	// -------------------------------------------------------------------------------------------

	private static bool isMusicOn;
	public static bool IsMusicOn {
		get {
			Load();
			return isMusicOn;
		}
		set {
			isMusicOn = value;
			PlayerPrefs.SetInt("music", (isMusicOn) ? 1 : 0);
		}
	}

	private static bool isSoundOn;
	public static bool IsSoundOn {
		get {
			Load();
			return isSoundOn;
		}
		set {
			isSoundOn = value;
			PlayerPrefs.SetInt("sound", (isSoundOn) ? 1 : 0);
		}
	}

	// -------------------------------------------------------------------------------------------
	// Private variables
	// -------------------------------------------------------------------------------------------

	private static bool areSettingsLoaded = false;





	/// <summary>
	/// Runs only once, so later gets return the cached fields and miss PlayerPrefs changes made
	/// elsewhere.
	/// </summary>
	private static void Load() {
		if (areSettingsLoaded) {
			return;
		}

		// A missing key reads as 1, so both flags start on.
		isMusicOn = PlayerPrefs.GetInt("music", 1) != 0; // Default is On
		isSoundOn = PlayerPrefs.GetInt("sound", 1) != 0; // Default is On

		areSettingsLoaded = true;
	}
}
