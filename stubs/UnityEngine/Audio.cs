// Stand-in for the Unity engine's AudioSource and AudioClip: nothing is heard; each call prints a line naming the clip.
namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		static string NameOf(AudioClip clip) { return clip == null ? "(no clip)" : clip.name; }

		public void Play() {
			isPlaying = true;
			Engine.Print("Sound: Play " + NameOf(clip) + (loop ? " (loop)" : ""));
		}

		public void Pause() {
			isPlaying = false;
			Engine.Print("Sound: Pause " + NameOf(clip));
		}

		public void Stop() {
			isPlaying = false;
			Engine.Print("Sound: Stop " + NameOf(clip));
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
			Engine.Print("Sound: PlayOneShot " + NameOf(clip));
		}
	}
}
