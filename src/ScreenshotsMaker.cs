/*
 * Survives scene loads only when FOR_SCREENSHOTS is set and destroys itself otherwise. Pressing P
 * saves a PNG to persistent storage, named by language, screen size and timestamp.
 */
using System;
using UnityEngine;

public class ScreenshotsMaker : MonoBehaviour
{
	/// <summary>
	/// Resolution multiplier passed to CaptureScreenshot; 2 on a 1024x768 screen gives a 2048x1536
	/// image, while the file name still shows 1024_768.
	/// </summary>
	public int superSize = 1;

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
			// Each part is padded to a fixed width, so different times give different names.
			string dateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
			String pathToFile = Application.persistentDataPath + "/" + Language.CurrentLanguage ().ToString ()
				+ "_" + Screen.width + "_" + Screen.height + "_" + dateTime + ".png";
			Application.CaptureScreenshot (pathToFile, this.superSize);
			UnityEngine.Debug.Log ("Screenshot saved to " + pathToFile);
		}
	}
}
