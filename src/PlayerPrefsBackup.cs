/*
 * Copies a fixed set of integer PlayerPrefs to an XML file in persistent storage and restores them
 * later. Import only writes keys that are currently absent, so existing values win over the
 * backup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerPrefsBackup
{
	private const string BACKUP_FILE_NAME = "prefs_backup.xml";

	/// <summary>
	/// The integer prefs the game reads; a key never set is not backed up.
	/// </summary>
	private static readonly string[] intPrefKeys = {
		"music",
		"sound",
		"has_set_language",
		"USER_SATISFACTION_SURVEY_HAS_SHOWN",
		"USER_SATISFACTION_SURVEY_NUM_LAUNCHED",
	};

	/// <summary>
	/// A public class with public fields, so XmlSerializer can write and read each key/value pair.
	/// </summary>
	public class IntPref
	{
		public string key;
		public int value;
	}

	public static void ExportPrefs ()
	{
		List<IntPref> prefs = new List<IntPref> ();
		foreach (string key in intPrefKeys) {
			if (PlayerPrefs.HasKey (key))
				prefs.Add (new IntPref { key = key, value = PlayerPrefs.GetInt (key) });
		}
		// Replaces any previous backup file.
		XMLSerialization.SaveObjectToPersistentFile<List<IntPref>> (prefs, BACKUP_FILE_NAME);
	}

	public static void ImportPrefs ()
	{
		if (!XMLSerialization.FileExistsInPersistentStorage (BACKUP_FILE_NAME))
			return;
		foreach (IntPref pref in XMLSerialization.LoadObjectFromPersistentFile<List<IntPref>> (BACKUP_FILE_NAME))
			if (!PlayerPrefs.HasKey (pref.key))
				PlayerPrefs.SetInt (pref.key, pref.value);
	}
}
