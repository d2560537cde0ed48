// The player's typed commands: taps, drags, keys and waits fed to the engine stand-in, and the
// `screen` printout of the last frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerInput
{
	/// <summary>
	/// Expects width and height joined by a lowercase x: "800x600" gives {800, 600}.
	/// </summary>
	public static int[] ParseSize(string text)
	{
		var parts = text.Split('x');
		return new int[] { int.Parse(parts[0]), int.Parse(parts[1]) };
	}

	/// <summary>
	/// Splitting on spaces and tabs with empty entries removed lets extra whitespace pass, and a
	/// blank line returns before anything is echoed. Missing arguments, unparsable numbers and
	/// unknown key names raise one of the three caught exception types, which prints "Bad command"
	/// and keeps the input loop running.
	/// </summary>
	public static void Run(string line)
	{
		var words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		Engine.Print("> " + line.Trim());
		try {
			switch (words[0]) {
			case "click":
				Click(Number(words[1]), Number(words[2]));
				break;
			case "drag":
				Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
				break;
			case "cancel":
				// Five or more words press, move and cancel. Three or four words cancel a press at
				// the given point. One or two words cancel at the screen centre, where integer
				// division turns an 801x600 screen into (400, 300).
				if (words.Length > 4) {
					Cancel(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
				} else {
					Cancel(words.Length > 2 ? new Vector2(Number(words[1]), Number(words[2])) : new Vector2(Screen.width / 2, Screen.height / 2));
				}
				break;
			case "key":
				Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				break;
			case "wait":
				Engine.RunFor(Number(words[1]));
				break;
			case "screen":
				Console.Write(ScreenText());
				break;
			default:
				Engine.Print("Unknown command: " + words[0]);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Engine.Print("Bad command: " + line.Trim());
		}
	}

	/// <summary>
	/// Invariant culture makes "1.5" parse the same way under any system locale.
	/// </summary>
	public static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Each pointer change gets its own Engine.Frame call, so the press and the release are not
	/// handed over in the same frame.
	/// </summary>
	public static void Click(float x, float y)
	{
		Engine.PointerDown(new Vector2(x, y));
		Engine.Frame();
		Engine.PointerUp();
		Engine.Frame();
	}

	public static void Drag(float x1, float y1, float x2, float y2)
	{
		PressAndMove(x1, y1, x2, y2);
		Engine.PointerUp();
		Engine.Frame();
	}

	/// <summary>
	/// Moves in ten equal steps that end exactly on the target. From (0,0) to (100,50) the first
	/// move goes to (10,5), already about 11.2 pixels away and past TouchScreen's 5-pixel drag
	/// tolerance.
	/// </summary>
	static void PressAndMove(float x1, float y1, float x2, float y2)
	{
		const int steps = 10;
		Engine.PointerDown(new Vector2(x1, y1));
		Engine.Frame();
		for (int n = 1; n <= steps; n++) {
			Engine.PointerMove(new Vector2(x1 + (x2 - x1) * n / steps, y1 + (y2 - y1) * n / steps));
			Engine.Frame();
		}
	}

	public static void Cancel(Vector2 point)
	{
		Engine.PointerDown(point);
		Engine.Frame();
		Engine.PointerCancel();
		Engine.Frame();
	}

	/// <summary>
	/// Press, move in steps, then the system cancels the touch.
	/// </summary>
	public static void Cancel(float x1, float y1, float x2, float y2)
	{
		PressAndMove(x1, y1, x2, y2);
		Engine.PointerCancel();
		Engine.Frame();
	}

	public static void Key(KeyCode key)
	{
		Engine.KeyPress(key);
		Engine.Frame();
	}

	/// <summary>
	/// The last frame: each GUI button, label and texture, then each visible world object, by its
	/// enabled renderer or, when it has none, its collider, with its rect in GUI coordinates (origin top left).
	/// </summary>
	public static string ScreenText()
	{
		var text = new StringBuilder();
		text.AppendFormat("--- screen {0}x{1}{2}, scene {3}\n", Screen.width, Screen.height, Screen.fullScreen ? " fullscreen" : "", Application.loadedLevelName);
		foreach (var record in Engine.LastGUI) {
			text.AppendFormat("{0} {1}", record.kind, RectText(record.rect));
			if (!string.IsNullOrEmpty(record.text)) {
				text.AppendFormat(" \"{0}\"", record.text);
			}
			if (!string.IsNullOrEmpty(record.style)) {
				text.AppendFormat(" style={0}", record.style);
			}
			if (!string.IsNullOrEmpty(record.texture)) {
				text.AppendFormat(" texture={0}", record.texture);
			}
			text.Append('\n');
		}
		// World objects are listed only when a main camera exists; GUI records are printed either
		// way.
		var camera = Camera.main;
		if (camera != null) {
			var seen = new HashSet<GameObject>();
			foreach (var renderer in UnityEngine.Object.FindObjectsOfType<Renderer>()) {
				// The seen set gives each GameObject a single line even when it has several
				// renderers. The collider pass below skips objects already listed and any object
				// that has a Renderer at all, enabled or not.
				if (renderer.enabled && seen.Add(renderer.gameObject)) {
					text.AppendFormat("object {0} {1}\n", renderer.gameObject.name, RectText(ScreenRect(camera, renderer.bounds)));
				}
			}
			foreach (var collider in UnityEngine.Object.FindObjectsOfType<Collider>()) {
				if (collider.enabled && collider.GetComponent<Renderer>() == null && seen.Add(collider.gameObject)) {
					text.AppendFormat("object {0} {1}\n", collider.gameObject.name, RectText(ScreenRect(camera, collider.bounds)));
				}
			}
		}
		return text.ToString();
	}

	/// <summary>
	/// The GUI rect (origin top left) that a world box covers on the screen.
	/// </summary>
	public static Rect ScreenRect(Camera camera, Bounds bounds)
	{
		// Only the two box corners are projected, and screen y is flipped to GUI y. On a 600-high
		// screen, corners at (100,200) and (300,350) give Rect(100, 250, 200, 150).
		var min = camera.WorldToScreenPoint(bounds.min);
		var max = camera.WorldToScreenPoint(bounds.max);
		return new Rect(Mathf.Min(min.x, max.x), Screen.height - Mathf.Max(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}

	static string RectText(Rect rect)
	{
		// The "0" format rounds each value to a whole number, giving text such as "(100,250
		// 200x150)".
		return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0} {2:0}x{3:0})", rect.x, rect.y, rect.width, rect.height);
	}
}
