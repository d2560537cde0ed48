/*
 * Round-trips an object through XMLSerialization's cache and persistent stores, checks that
 * IOUtils save files are tied to the scene that was loaded when they were written, and checks that
 * PlayerPrefsBackup import restores exported prefs. Each test starts a fresh engine, which gives
 * it an empty data folder of its own.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StorageTests
{
	/// <summary>
	/// Public type with public fields, as XML serialisation needs; the Cyrillic title and the array
	/// test text encoding and collections.
	/// </summary>
	public class Progress
	{
		public string title;
		public int[] scores;
	}

	[Fact]
	public void ObjectsRoundTripInCacheAndPersistentStorage()
	{
		TestSupport.Start(null);
		var saved = new Progress { title = "Привет, мир", scores = new[] { 3, 1, 4 } };
		XMLSerialization.SaveObjectToCacheFile(saved, "progress.xml");
		Assert.True(XMLSerialization.FileExistsInCache("progress.xml"));
		// The cache and persistent storage are separate: saving to one creates nothing in the
		// other.
		Assert.False(XMLSerialization.FileExistsInPersistentStorage("progress.xml"));
		var loaded = XMLSerialization.LoadObjectFromCacheFile<Progress>("progress.xml");
		Assert.Equal(saved.title, loaded.title);
		Assert.Equal(saved.scores, loaded.scores);
		XMLSerialization.DeleteFileFromCache("progress.xml");
		Assert.False(XMLSerialization.FileExistsInCache("progress.xml"));

		XMLSerialization.SaveObjectToPersistentFile(saved, "progress.xml");
		saved.title = "second";
		XMLSerialization.SaveObjectToPersistentFile(saved, "progress.xml");
		// A second save to the same name replaces the first.
		Assert.Equal("second", XMLSerialization.LoadObjectFromPersistentFile<Progress>("progress.xml").title);
		XMLSerialization.DeleteFileFromPersistentStorage("progress.xml");
		Assert.False(XMLSerialization.FileExistsInPersistentStorage("progress.xml"));
	}

	[Fact]
	public void SaveFilesBelongToTheLoadedScene()
	{
		TestSupport.Start(null);
		Engine.RegisterScene("SaveTestA", () => {});
		Engine.RegisterScene("SaveTestB", () => {});
		Engine.LoadScene("SaveTestA");
		IOUtils.SaveToFile("<a/>");
		IOUtils.SaveToFile("<auto/>", "_auto");
		// The file name is built from the loaded scene's name and the suffix.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save_SaveTestA_auto.xml")));
		Assert.True(IOUtils.SaveFileExists());
		// An empty suffix reads the default save written by the one-argument SaveToFile.
		Assert.Equal("<a/>", IOUtils.LoadXMLDataFromFile(""));

		Engine.LoadScene("SaveTestB");
		// After switching scenes, scene A's files are no longer seen, and deleting or renaming
		// files that don't exist creates nothing.
		Assert.False(IOUtils.SaveFileExists());
		IOUtils.DeleteSaveFile();
		IOUtils.RenameSaveFile("_auto", "_b");
		Assert.False(IOUtils.SaveFileExists("_b"));

		Engine.LoadScene("SaveTestA");
		IOUtils.RenameSaveFile("_auto", "_b");
		Assert.False(IOUtils.SaveFileExists("_auto"));
		Assert.Equal("<auto/>", IOUtils.LoadXMLDataFromFile("_b"));
		IOUtils.DeleteSaveFile();
		Assert.False(IOUtils.SaveFileExists());
		// Renaming moved the autosave to _b, and deleting the default save leaves _b alone.
		Assert.True(IOUtils.SaveFileExists("_b"));
	}

	[Fact]
	public void PrefsBackupRestoresWhatWasExported()
	{
		TestSupport.Start(null);
		PlayerPrefs.SetInt("music", 1);
		PlayerPrefsBackup.ImportPrefs();
		// Importing before anything was exported leaves the existing value as it was.
		Assert.Equal(1, PlayerPrefs.GetInt("music"));

		PlayerPrefs.SetInt("music", 0);
		PlayerPrefs.SetInt("USER_SATISFACTION_SURVEY_NUM_LAUNCHED", 4);
		PlayerPrefsBackup.ExportPrefs();
		PlayerPrefs.DeleteAll();
		PlayerPrefsBackup.ImportPrefs();
		// The default of 1 makes a missing key fail the check, so 0 must come from the backup.
		Assert.Equal(0, PlayerPrefs.GetInt("music", 1));
		Assert.Equal(4, PlayerPrefs.GetInt("USER_SATISFACTION_SURVEY_NUM_LAUNCHED"));
		Assert.False(PlayerPrefs.HasKey("sound"));

		// A pref changed after the backup keeps its new value.
		PlayerPrefs.SetInt("music", 1);
		PlayerPrefsBackup.ImportPrefs();
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
	}
}
