using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PersistentMusicPlayer : CheckedMonoBehaviour {
	/// <summary>
	/// Static so scenes can pause, resume or destroy the current player.
	/// </summary>
	private static PersistentMusicPlayer instance = null; // A copy of this script is kept, so we can delete the object on request

	/**
	 * Keep a single music player alive across scenes, replacing the old one if this scene plays different music.
	 */
	protected override void OnAwake () {
		// Same clip already playing: the new copy is dropped and the music continues without
		// restarting.
		if (IsAnotherPersistentPlayerAlive() && !IsOtherPlayerPlayingDifferentMusic()) { // If we are returning to this scene and there is another instance of this persistent player - use it
			Destroy(this.gameObject);
			return;
		}
		// Different clip: the old player is destroyed and this one takes over.
		if (IsAnotherPersistentPlayerAlive() && IsOtherPlayerPlayingDifferentMusic()) { // We are in another scene and the persistent player plays another music - destroy the old one
			DestroyPersistentPlayer();
		}

		instance = this;
		DontDestroyOnLoad(gameObject);

		if (MyAudioSettings.IsMusicOn) {
			GetComponent<AudioSource>().Play();
		} else {
			// Pause acts through instance, which must be set just before.
			Pause();
		}
	}

	private bool IsAnotherPersistentPlayerAlive() {
		return (instance != null) && (instance != this);
	}

	// If the other instance of persistent player plays a different music - we should replace that music with this
	private bool IsOtherPlayerPlayingDifferentMusic() {
		return (GetComponent<AudioSource>().clip != instance.GetComponent<AudioSource>().clip);
	}

	public static void DestroyPersistentPlayer() {
		if (null != instance) {
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	public static void Pause() {
		if (null != instance) {
			instance.GetComponent<AudioSource>().Pause();
		}
	}

	public static void Resume() {
		if (null != instance) {
			instance.GetComponent<AudioSource>().Play();
		}
	}


}
