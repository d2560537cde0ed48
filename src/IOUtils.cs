/*
 * Builds save-file paths in persistent storage from the loaded level's name and an optional
 * suffix, and reads, writes, deletes or renames those files. Raw text I/O goes through
 * XMLSerialization. The parameterless overloads use an empty suffix.
 */
using UnityEngine;
using System.IO;

public static class IOUtils
{
	public static string FileSuffixToPath (string sFileSuffix)
	{
		// Example: level Main with suffix _2 gives persistentDataPath/save_Main_2.xml; the path
		// depends on the current level, so each level has its own saves.
		return Application.persistentDataPath + "/save_" + Application.loadedLevelName + sFileSuffix + ".xml";
	}
	
	public static bool SaveFileExists ()
	{
		return SaveFileExists (string.Empty);
	}

	public static bool SaveFileExists (string sFileSuffix)
	{
		string sPath = FileSuffixToPath (sFileSuffix);

		return File.Exists (sPath);
	}
	
	public static void DeleteSaveFile ()
	{
		DeleteSaveFile (string.Empty);
	}

	public static void DeleteSaveFile (string sFileSuffix)
	{
		string sPath = FileSuffixToPath (sFileSuffix);
		
		try {		
			// Failures are logged and swallowed.
			File.Delete (sPath);
		} catch (System.Exception ex) {
			Debug.Log (ex.Message);
		}
	}

	public static void SaveToFile (string sData)
	{
		SaveToFile (sData, string.Empty);
	}
	
	public static void SaveToFile (string sData, string sFileSuffix)
	{
		string sPath = FileSuffixToPath (sFileSuffix);

		XMLSerialization.CreateXML (sPath, sData);
	}

	public static string LoadXMLDataFromFile (string sFileSuffix)
	{
		string sPath = FileSuffixToPath (sFileSuffix);

		return XMLSerialization.LoadXML (sPath);
	}

	public static void RenameSaveFile (string sOldFileSuffix, string sNewFileSuffix)
	{
		string sOldPath = FileSuffixToPath (sOldFileSuffix);

		// Does nothing when the old file is missing.
		if (File.Exists (sOldPath)) {
			string sNewPath = FileSuffixToPath (sNewFileSuffix);

			File.Move (sOldPath, sNewPath);
		}
	}
}
