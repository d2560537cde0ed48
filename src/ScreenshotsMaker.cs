using System;
using UnityEngine;

public class ScreenshotsMaker : MonoBehaviour
{
	public int superSize = 1;

	/// <summary>
	/// The object survives scene loads only in screenshot builds. Otherwise it destroys itself.
	/// </summary>
	private void Awake ()
	{
		if (GameVersion.FOR_SCREENSHOTS) {
			UnityEngine.Object.DontDestroyOnLoad (this.gameObject);
		} else {
			UnityEngine.Object.Destroy (this.gameObject);
		}
	}

	private void Update ()
	{
		if (Input.GetKeyDown (KeyCode.P)) {
			// Parts are neither padded nor separated, so month 1 day 12 and month 11 day 2 both
			// give "112".
			string dateTime = string.Empty + DateTime.Now.Year + string.Empty + DateTime.Now.Month + string.Empty + DateTime.Now.Day
				+ string.Empty + DateTime.Now.Hour + string.Empty + DateTime.Now.Minute + string.Empty + DateTime.Now.Second;
			String pathToFile = Application.persistentDataPath + "/" + Language.CurrentLanguage ().ToString ()
				+ "_" + Screen.width + "_" + Screen.height + "_" + dateTime + ".png";
			Application.CaptureScreenshot (pathToFile, this.superSize);
			UnityEngine.Debug.Log ("Screenshot saved to " + pathToFile);
		}
	}
}
