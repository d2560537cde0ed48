using UnityEngine;

public static class ScenesNavigation {
	private const string CHAPTERS_SELECTION = "ChaptersSelection";
	private const string MINIGAMES_SELECTION = "MinigamesSelection";

	// Unlock everything that would have been normally unlocked in chapters 2+, not only demo-content
	public static bool UNLOCK_EVERYTHING_IN_DEMO = true;

	/// <summary>
	/// Ordered scene names of one chapter; a scene's index defines its neighbours.
	/// </summary>
	public struct StoryChapter {
		public string[] scenes;
	}
	public static StoryChapter[] storyChapters = new StoryChapter[] {
		new StoryChapter { // 0
			scenes = new string[0],
		},
		new StoryChapter {
			scenes = new string[0],
		},
		new StoryChapter {
			scenes = new string[0],
		},
		new StoryChapter {
			scenes = new string[0],
		},
		new StoryChapter {
			scenes = new string[0],
		},
	};

	/// <summary>
	/// If we want to open the next scene of the current story - query the scene, that comes after this one (it may be the first scene of the next chapter)
	/// </summary>
	/// <returns>The next scene for the scene after this one.</returns>
	/// <param name="scene">Scene.</param>
	public static string GetNextSceneForScene(string scene) {
		// First chapter containing the scene wins; for the last scene of a chapter this returns to
		// chapter selection, not the next chapter.
		foreach (StoryChapter chapter in storyChapters) {
			int sceneIdx = System.Array.IndexOf(chapter.scenes, scene);
			if (sceneIdx != -1) {
				if (sceneIdx < chapter.scenes.Length - 1) { // This scene is not the last scene in the chapter
					return chapter.scenes[sceneIdx + 1];
				} else { // We are ending the chapter with the current scene, proceed to the next chapter
					return CHAPTERS_SELECTION;
				}
			}
		}
		// Null when the scene is in no chapter, e.g. a minigame.
		return null;
	}

	/// <summary>
	/// If we want to open the previous scene of the current story - query the scene, that comes before this one (it may be the last scene of the previous chapter)
	/// </summary>
	/// <returns>The previous scene for the scene before this one.</returns>
	/// <param name="scene">Scene.</param>
	public static string GetPrevSceneForScene(string scene) {
		foreach (StoryChapter chapter in storyChapters) {
			int sceneIdx = System.Array.IndexOf(chapter.scenes, scene);
			if (sceneIdx != -1) {
				if (sceneIdx > 0) { // This scene is not the first scene in the chapter
					return chapter.scenes[sceneIdx - 1];
				} else { // We are starting the chapter with the current scene, go back to the chapters selection
					return CHAPTERS_SELECTION;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Query the scene, that should be loaded when leaving this scene, either to go to the chapters or minigames selection
	/// </summary>
	/// <returns>The exit scene for scene.</returns>
	/// <param name="scene">Scene.</param>
	public static string GetExitSceneForScene(string scene) {
		// Any scene not listed in a chapter, including unknown ones, exits to minigames selection.
		return IsStoryScene(scene) ? CHAPTERS_SELECTION : MINIGAMES_SELECTION;
	}
	private static bool IsStoryScene(string scene) {
		foreach (StoryChapter chapter in storyChapters) {
			if (System.Array.IndexOf(chapter.scenes, scene) != -1) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Get the first scene name for the specified chapter (to load when clicked on a chapter)
	/// </summary>
	/// <returns>The first scene for chapter.</returns>
	/// <param name="chapter">Chapter.</param>
	public static string GetFirstSceneForChapter(int chapter) {
		// Throws for an out-of-range chapter or a chapter with no scenes, as all are now.
		return storyChapters[chapter].scenes[0];
	}
}
