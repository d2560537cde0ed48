/*
 * Checks that the voiceover components play the clip for the current language and play nothing
 * when the static switch is off, then checks ScenesNavigation against a chapter table swapped in
 * for the test. Both tests change statics and put them back in finally blocks so later tests see
 * the old values.
 */
using UnityEngine;
using Xunit;

public class VoiceAndNavigationTests
{
	[Fact]
	public void VoiceoversSayTheCurrentLanguagesClipOnlyWhenEnabled()
	{
		TestSupport.Start(null);
		// Sound is on, so only IS_ENABLED decides whether anything plays.
		MyAudioSettings.IsSoundOn = true;
		var speaker = new GameObject("speaker");
		var audio = speaker.AddComponent<AudioSource>();
		var voice = speaker.AddComponent<LocalizedVoiceover>();
		voice.EN = new AudioClip("hello_en");
		voice.RU = new AudioClip("hello_ru");
		var random = speaker.AddComponent<LocalizedRandomVoiceover>();
		random.EN = new[] { new AudioClip("bravo_en_1"), new AudioClip("bravo_en_2") };
		// An empty Russian list, used below to show that a language with no clips plays nothing.
		random.RU = new AudioClip[0];
		bool wasEnabled = LocalizedVoiceover.IS_ENABLED;
		try {
			LocalizedVoiceover.IS_ENABLED = false;
			Language.SwitchLanguage("EN");
			voice.Say(audio);
			random.Say(audio);
			Assert.False(TestSupport.Printed("Sound:"));

			LocalizedVoiceover.IS_ENABLED = true;
			voice.Say(audio);
			Assert.Equal("Sound: PlayOneShot hello_en", Engine.Transcript[Engine.Transcript.Count - 1]);
			for (int i = 0; i < 30; i++) {
				random.Say(audio);
			}
			// One fixed clip plus thirty random ones makes 31; with two clips, thirty picks all
			// landing on one is unlikely.
			Assert.Equal(31, TestSupport.CountPrinted("Sound:"));
			Assert.True(TestSupport.CountPrinted("PlayOneShot bravo_en_1") > 0 && TestSupport.CountPrinted("PlayOneShot bravo_en_2") > 0);

			Language.SwitchLanguage("RU");
			voice.Say(audio);
			random.Say(audio);
			Assert.Equal("Sound: PlayOneShot hello_ru", Engine.Transcript[Engine.Transcript.Count - 1]);
			Language.SwitchLanguage("JA");
			voice.Say(audio);
			random.Say(audio);
			// Only the Russian fixed clip was added: the empty Russian list and the JA language
			// with no fields play nothing and log no error.
			Assert.Equal(32, TestSupport.CountPrinted("Sound:"));
			Assert.False(TestSupport.Printed("ERROR"));
		} finally {
			LocalizedVoiceover.IS_ENABLED = wasEnabled;
			Language.SwitchLanguage("EN");
		}
	}

	[Fact]
	public void NavigationFollowsTheChapterTable()
	{
		var chapters = ScenesNavigation.storyChapters;
		try {
			ScenesNavigation.storyChapters = new[] {
				new ScenesNavigation.StoryChapter { scenes = new[] { "S1", "S2", "S3" } },
				new ScenesNavigation.StoryChapter { scenes = new[] { "T1", "T2" } },
			};
			Assert.Equal("S3", ScenesNavigation.GetNextSceneForScene("S2"));
			Assert.Equal("T1", ScenesNavigation.GetPrevSceneForScene("T2"));
			// A scene outside every chapter has no next or previous scene and exits to the
			// minigames menu.
			Assert.Null(ScenesNavigation.GetNextSceneForScene("GameMemory"));
			Assert.Null(ScenesNavigation.GetPrevSceneForScene("GameMemory"));
			Assert.Equal("ChaptersSelection", ScenesNavigation.GetExitSceneForScene("T2"));
			Assert.Equal("MinigamesSelection", ScenesNavigation.GetExitSceneForScene("GameMemory"));
			// Chapter numbers start at 0, so chapter 1 is the second entry.
			Assert.Equal("T1", ScenesNavigation.GetFirstSceneForChapter(1));
		} finally {
			ScenesNavigation.storyChapters = chapters;
		}
	}
}
