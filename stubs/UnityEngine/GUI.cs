// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUISkin, GUIStyle, RectOffset, TextAnchor): nothing is drawn; each call is recorded in Engine.LastGUI and buttons are clicked by the pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerRight }

	/// One recorded OnGUI call: kind is "Button", "Label" or "Texture".
	public class GUIRecord {
		public string kind;
		public Rect rect;
		public string text;
		public string style;
		public string texture;

		public override string ToString() {
			return kind + " " + rect + (text != null ? " \"" + text + "\"" : "") + (style != null ? " style " + style : "") + (texture != null ? " texture " + texture : "");
		}
	}

	[Serializable]
	public class RectOffset {
		public int left, right, top, bottom;

		public RectOffset() {}
		public RectOffset(int left, int right, int top, int bottom) {
			this.left = left; this.right = right; this.top = top; this.bottom = bottom;
		}
	}

	[Serializable]
	public class GUIStyle {
		public string name = "";
		public int fontSize;
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;

		public GUIStyle() {}
		public GUIStyle(GUIStyle other) {
			name = other.name;
			fontSize = other.fontSize;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			alignment = other.alignment;
		}
	}

	public class GUISkin : ScriptableObject {
		[SerializeField] GUIStyle[] m_CustomStyles = new GUIStyle[0];
		// A memberwise copy of the skin (Instantiate) still shares the styles: it takes its own on first use.
		[NonSerialized] GUISkin owner;

		public GUISkin() { owner = this; }

		public GUIStyle[] customStyles {
			get {
				if (!ReferenceEquals(owner, this)) {
					owner = this;
					m_CustomStyles = Array.ConvertAll(m_CustomStyles, s => s == null ? null : new GUIStyle(s));
				}
				return m_CustomStyles;
			}
			set { owner = this; m_CustomStyles = value; }
		}
	}

	public static class GUI {
		public static GUISkin skin;
		public static int depth;

		static void Record(string kind, Rect rect, string text, GUIStyle style, Texture texture) {
			Engine.LastGUI.Add(new GUIRecord { kind = kind, rect = rect, text = text, style = style == null ? null : style.name, texture = texture == null ? null : texture.name });
		}

		public static bool Button(Rect position, string text) {
			return Button(position, text, new GUIStyle { name = "button" });
		}

		/// True for the first button of the release frame whose rect holds the press and the release point.
		public static bool Button(Rect position, string text, GUIStyle style) {
			Record("Button", position, text, style, null);
			if (Input.clickUsed || !Input.IsReleaseFrame || !position.Contains(Input.pressGui) || !position.Contains(Input.guiPos))
				return false;
			Input.clickUsed = true;
			return true;
		}

		public static void Label(Rect position, string text, GUIStyle style) {
			Record("Label", position, text, style, null);
		}

		public static void DrawTexture(Rect position, Texture image) {
			Record("Texture", position, null, null, image);
		}
	}
}
