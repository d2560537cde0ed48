/*
 * Measures elapsed time and shows it as mm:ss. Time accumulates only inside OnGUI: while the timer
 * runs and is not frozen, each call adds the Time.time difference since the previous call.
 * FreezeTimer and UnfreezeTimer measure a pause, and its length is subtracted from the next
 * increment.
 */
using UnityEngine;

public class TimerDisplay : CheckedMonoBehaviour
{
	
	private float durationRunning;

	
	private bool isShown;

	
	private bool isRunning;

	
	private bool isTemporarilyPaused;

	
	/// <summary>
	/// Length of the last freeze; the next update subtracts it once and then zeroes it.
	/// </summary>
	private float durationFrozen;

	
	private float freezeStartedTimestamp;

	
	private Rect rectTimeDisplay;

	
	public Texture2D texTimeDisplayBg;

	
	private float lastTimeDisplayRepaintTimestamp = -1f;

	
	protected override void OnAwake()
	{
		base.OnAwake();
		this.rectTimeDisplay = GUIUtils.MakeRect(4f, 60f, 44f, 30f);
	}

	
	public void ShowTimer()
	{
		this.isShown = true;
	}

	
	public void HideTimer()
	{
		this.isShown = false;
	}

	
	public void StartTimerIfNotRunning()
	{
		// The time while stopped is not counted: the first update after a stop only records the time.
		if (!this.isRunning)
		{
			this.lastTimeDisplayRepaintTimestamp = -1f;
		}
		this.isRunning = true;
		this.isTemporarilyPaused = false;
	}

	
	/// <summary>
	/// Unlike StartTimerIfNotRunning, this clears the accumulated time first.
	/// </summary>
	public void StartTimer()
	{
		this.ResetTimer();
		this.isRunning = true;
		this.isTemporarilyPaused = false;
	}

	
	public void FreezeTimer()
	{
		if (!this.isTemporarilyPaused)
		{
			this.freezeStartedTimestamp = Time.time;
		}
		this.isTemporarilyPaused = true;
	}

	
	/// <summary>
	/// Example: last update at 10.0, freeze at 10.2, unfreeze at 13.2 stores 3.0; an update at 13.3
	/// then adds 3.3 - 3.0 = 0.3.
	/// </summary>
	public void UnfreezeTimer()
	{
		if (this.isTemporarilyPaused)
		{
			this.durationFrozen = Time.time - this.freezeStartedTimestamp;
		}
		this.isTemporarilyPaused = false;
	}

	
	public void StopTimer()
	{
		this.isRunning = false;
	}

	
	public void ResetTimer()
	{
		this.durationRunning = 0f;
		this.lastTimeDisplayRepaintTimestamp = -1f;
	}

	
	/// <summary>
	/// OnGUI can run several times per frame; Time.time does not change within a frame, so the
	/// later calls add zero.
	/// </summary>
	public void OnGUI()
	{
		GUI.skin = Assets.Instance.guiSkin;
		if (this.isRunning && !this.isTemporarilyPaused)
		{
			this.UpdateTimeCounter();
		}
		if (this.isShown)
		{
			GUI.DrawTexture(this.rectTimeDisplay, this.texTimeDisplayBg);
			GUIUtils.DrawLabelCentered(this.rectTimeDisplay, this.PrintTime(this.durationRunning));
		}
	}

	
	private void UpdateTimeCounter()
	{
		float elapsed = 0f;
		// A negative timestamp marks a fresh reset. The first update only records the time, so the
		// interval before it, and any pause within it, is not counted.
		if (this.lastTimeDisplayRepaintTimestamp >= 0f)
		{
			elapsed = Time.time - this.lastTimeDisplayRepaintTimestamp;
			elapsed -= this.durationFrozen;
		}
		this.durationFrozen = 0f;
		this.lastTimeDisplayRepaintTimestamp = Time.time;
		this.durationRunning += elapsed;
	}

	
	/// <summary>
	/// Truncates to whole seconds, so 125.7 prints as 02:05. Minutes are not capped, so 100 minutes
	/// or more print with three digits.
	/// </summary>
	private string PrintTime(float seconds)
	{
		int wholeSeconds = (int)seconds;
		int secondsOfMinute = wholeSeconds % 60;
		int minutes = wholeSeconds / 60;
		return ((minutes >= 10) ? string.Empty : "0") + minutes + ":" + ((secondsOfMinute >= 10) ? string.Empty : "0") + secondsOfMinute;
	}
}
