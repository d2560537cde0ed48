/*
 * Plays sound effects through a given AudioSource only while MyAudioSettings.IsSoundOn is true;
 * the overloads without a volume pass a scale of 1.
 */
using UnityEngine;

public static class AudioUtils {

	public static void PlaySound(AudioSource audioSource, AudioClip audioClip) {
		PlaySound(audioSource, audioClip, 1); // Normal volume
	}
	public static void PlaySound(AudioSource audioSource, AudioClip audioClip, float volumeScale) {
		if (MyAudioSettings.IsSoundOn) {
			audioSource.PlayOneShot(audioClip, volumeScale);
		}
	}
	
	public static void PlayRandomSound(AudioSource audioSource, AudioClip[] audioClips) {
		PlayRandomSound(audioSource, audioClips, 1); // Normal volume
	}
	public static void PlayRandomSound(AudioSource audioSource, AudioClip[] audioClips, float volumeScale) {
		if (MyAudioSettings.IsSoundOn) {
			// Random.Range with int bounds excludes the upper bound, so the index runs 0 to
			// Length-1 and the array needs at least one clip.
			audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Length)], volumeScale);
		}
	}

	public static void StartLoopingSound(AudioSource audioSource, AudioClip audioClip) {
		if (MyAudioSettings.IsSoundOn) {
			audioSource.loop = true;
			audioSource.clip = audioClip;
			audioSource.Play();
		}
	}
	/// <summary>
	/// Skips the sound check, so a loop started earlier still stops after sound is switched off.
	/// </summary>
	public static void StopLooping(AudioSource audioSource) {
		audioSource.loop = false;
		audioSource.Stop();
	}
}
