using UnityEngine;

public static class PlayerPrefsBackup
{
	public static void ExportPrefs ()
	{
	}

	public static void ImportPrefs ()
	{
	}
}
