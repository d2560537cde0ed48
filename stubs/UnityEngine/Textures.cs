// Stand-in for the Unity engine's Texture, Texture2D, Font, GUIText and GUITexture: named blank assets and the on-screen text/texture components (nothing is drawn).
namespace UnityEngine {
	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Font : Object {
		public Font(string name) { this.name = name; }
	}

	public class GUIText : Behaviour {
		public string text;
		public Font font;
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Rect pixelInset;
	}
}
