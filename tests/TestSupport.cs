using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared steps: a fresh engine and data folder, a scene loaded the way the player loads it, and
/// taps on what the last frame drew.
/// </summary>
public static class TestSupport
{
	public static void Start(string scene, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Scenes.Register();
		Engine.Reset();
		Engine.Platform = platform;
		Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Screen.SetResolution(960, 640, false);
		if (scene != null) {
			Engine.LoadScene(scene);
			Engine.Frame();
		}
	}

	public static bool Printed(string part)
	{
		return Engine.Transcript.Any(line => line.Contains(part));
	}

	public static int CountPrinted(string part)
	{
		return Engine.Transcript.Count(line => line.Contains(part));
	}

	/// <summary>
	/// The first GUI record of the last frame whose text or style holds the part.
	/// </summary>
	public static GUIRecord FindGUI(string part)
	{
		return Engine.LastGUI.FirstOrDefault(r => (r.text != null && r.text.Contains(part)) || (r.style != null && r.style.Contains(part)));
	}

	/// <summary>
	/// Taps the middle of the first GUI record of the last frame whose text or style holds the part.
	/// </summary>
	public static void ClickGUI(string part)
	{
		var record = FindGUI(part);
		Assert.True(record != null, "nothing on screen shows " + part);
		PlayerInput.Click(record.rect.center.x, record.rect.center.y);
	}

	/// <summary>
	/// Taps the middle of a world object as the camera shows it.
	/// </summary>
	public static void ClickObject(GameObject target)
	{
		var collider = target.GetComponent<Collider>();
		var rect = PlayerInput.ScreenRect(Camera.main, collider != null ? collider.bounds : target.GetComponent<Renderer>().bounds);
		PlayerInput.Click(rect.center.x, rect.center.y);
	}

	public static object GetField(object target, string name)
	{
		return FieldOf(target is Type ? (Type)target : target.GetType(), name).GetValue(target is Type ? null : target);
	}

	public static void SetField(object target, string name, object value)
	{
		FieldOf(target is Type ? (Type)target : target.GetType(), name).SetValue(target is Type ? null : target, value);
	}

	static FieldInfo FieldOf(Type type, string name)
	{
		for (; type != null; type = type.BaseType) {
			var field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
			if (field != null) {
				return field;
			}
		}
		throw new MissingFieldException(name);
	}
}
