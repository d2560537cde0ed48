/*
 * Drives a TouchScreen through PlayerInput and records its events as strings in arrival order,
 * checking the sequences for a tap, a drag and a canceled touch.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TouchScreenTests
{
	[Fact]
	public void TellsATapFromADragAndACancel()
	{
		TestSupport.Start(null);
		var touchScreen = new GameObject("touch").AddComponent<TouchScreen>();
		var events = new List<string>();
		touchScreen.OnTouchDownEvent += pos => events.Add("down " + pos.x + "," + pos.y);
		touchScreen.OnTouchUpEvent += pos => events.Add("up");
		touchScreen.OnTapEvent += pos => events.Add("tap " + pos.x + "," + pos.y);
		touchScreen.OnDragEvent += (step, pos) => events.Add("drag");
		touchScreen.OnCanceledTapEvent += () => events.Add("cancel");

		PlayerInput.Click(100, 40);
		// The screen is 640 high, so a click at y 40 from the top arrives as y 600.
		Assert.Equal(new[] { "down 100,600", "up", "tap 100,600" }, events);
		Assert.False(touchScreen.bIsDragging);

		events.Clear();
		PlayerInput.Drag(100, 100, 300, 100);
		Assert.Equal("down 100,540", events[0]);
		// The drag starts at y 100, arriving as 540, and this horizontal drag is expected to raise
		// exactly ten drag events.
		Assert.Equal(10, events.FindAll(e => e == "drag").Count);
		Assert.Equal("up", events[events.Count - 1]);
		Assert.True(touchScreen.bIsDragging);

		events.Clear();
		PlayerInput.Cancel(new Vector2(50, 50));
		// A cancel gives down then cancel, with no up or tap, and leaves the dragging flag
		// cleared.
		Assert.Equal(new[] { "down 50,590", "cancel" }, events);
		Assert.False(touchScreen.bIsDragging);
	}
}
