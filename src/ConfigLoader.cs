/*
 * Downloads a text config at most once, from a URL built from the app's bundle identifier, and
 * answers key lookups against it. Load starts the LoadAsync coroutine on a MonoBehaviour the
 * caller supplies. LoadAsync stores the text in configText, sets hasLoaded and raises one of two
 * events. GetValueForKeyAsync answers at once after loading; before that it subscribes to both
 * events and starts the download. ParseValueOfKey turns any parse failure into the caller's
 * default.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Diagnostics;

public static class ConfigLoader
{
	public static string CONFIG_WEBSITE = "https://config-host.example/site/gameconfig/";
	public static bool isLoading = false;
	/// <summary>
	/// Set once the attempt ends, whether it succeeded or failed; after a failure configText stays
	/// null, so lookups throw inside TryParseValueOfKey and fall back to the default.
	/// </summary>
	public static bool hasLoaded = false;
	public static event Action OnConfigLoadedEvent;
	public static event Action OnConfigLoadFailedEvent;
	public static string configText = null;

	public static void Load (MonoBehaviour monoBehavior)
	{
		if (!hasLoaded && !isLoading) {
			isLoading = true;
			monoBehavior.StartCoroutine (LoadAsync ());
		}
	}

	private static IEnumerator LoadAsync ()
	{
		string configFileURL = CONFIG_WEBSITE;
		configFileURL += Application.bundleIdentifier;
		configFileURL += ".txt?attredirects=0&d=1";

		UnityEngine.Debug.Log ("Loading config from " + configFileURL);

		WWW www = new WWW (configFileURL);
		// Suspends the coroutine until the request completes.
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			UnityEngine.Debug.LogError ("Error .. " + www.error);
			if (OnConfigLoadFailedEvent != null) {
				OnConfigLoadFailedEvent ();
			}
		} else {
			configText = www.text;
			UnityEngine.Debug.Log ("Config file contents:\n==>\n" + www.text + "\n<==\n");
			if (OnConfigLoadedEvent != null) {
				OnConfigLoadedEvent ();
			}
		}
		hasLoaded = true;
	}

	public static void GetValueForKeyAsync (string key, string defaultValue, Action<string> callbackOnDone, MonoBehaviour monoBehavior)
	{
		if (hasLoaded) {
			string value = ParseValueOfKey (key, defaultValue);
			callbackOnDone (value);
		} else {
			// Each pending call adds its own pair of handlers; whichever event fires calls back
			// with either the parsed value or the default.
			OnConfigLoadedEvent += new Action (() => {
				string value = ParseValueOfKey (key, defaultValue);
				callbackOnDone (value);
			});
			OnConfigLoadFailedEvent += new Action (() => {
				callbackOnDone (defaultValue);
			});
			if (!isLoading) {
				Load (monoBehavior);
			}
		}
	}

	private static string ParseValueOfKey (string key, string defaultValue)
	{
		try {
			return TryParseValueOfKey (key);
		} catch (Exception ex) {
			UnityEngine.Debug.LogError (ex.Message);
			return defaultValue;
		}
	}

	private static string TryParseValueOfKey (string key)
	{
		// Finds the first occurrence of key anywhere in the text, then takes the next quoted
		// string. Example: for text speed "5" and key speed, keyPos is 0 and afterKeyPos is 5; the
		// opening quote at 6 becomes 7, the closing quote is at 8, and the value is 5.
		int keyPos = configText.IndexOf (key);
		if (keyPos == -1) {
			throw new Exception ("Key " + key + " not found in config");
		}
		int afterKeyPos = keyPos + key.Length;

		int valueOpeningQuotePos = configText.IndexOf ('"', afterKeyPos);
		if (valueOpeningQuotePos == -1) {
			throw new Exception ("Value is missing for key " + key + " in config");
		}
		valueOpeningQuotePos++;

		int valueClosingQuotePos = configText.IndexOf ('"', valueOpeningQuotePos);
		if (valueClosingQuotePos == -1) {
			throw new Exception ("Value is corrupt for key " + key + " in config");
		}
		if (valueClosingQuotePos == valueOpeningQuotePos) {
			throw new Exception ("Value is empty for key " + key + " in config");
		}

		string value = configText.Substring (valueOpeningQuotePos, valueClosingQuotePos - valueOpeningQuotePos);
		UnityEngine.Debug.Log ("Key \"" + key + "\", Value \"" + value + "\"");

		return value;
	}
}
