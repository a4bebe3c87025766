/*
 * Shows frame rate and client version in the lower-left corner of the base window. Start must run
 * first, since it sizes the area and starts the timing. Update counts one frame per call and
 * refreshes the rate text, and Draw paints both labels.
 */
using UnityEngine;

class FpsOverlay
{
	private float updateInterval;

	private float lastInterval;

	private int frames;

	private float fps;

	private Rect displayRect;

	private Rect topRect;

	private Rect bottomRect;

	private string fpsText;

	private string versionText;

	public FpsOverlay()
	{
		updateInterval = 0.5f;
		displayRect = default(Rect);
		topRect = default(Rect);
		bottomRect = default(Rect);
		fpsText = string.Empty;
		versionText = string.Empty;
	}

	internal void Start()
	{
		versionText = "version: " + ServerHandler.clientVersion;
		// The area spans 20% of the width and 10% of the height: a 1280 by 720 window gives 256 by
		// 72, placed at yMax − 72.
		float width = 20f * World.BaseWindowRect.width / 100f;
		float height = 10f * World.BaseWindowRect.height / 100f;
		displayRect = new Rect(0f, World.BaseWindowRect.yMax - height, width, height);
		// realtimeSinceStartup ignores Time.timeScale, so pausing or slowing the game does not
		// change the measured rate.
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		width = 20f * World.BaseWindowRect.width / 100f;
		height = 10f * World.BaseWindowRect.height / 100f;
		topRect = new Rect(0f, World.BaseWindowRect.yMax - height, width, height - 20f);
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		width = 20f * World.BaseWindowRect.width / 100f;
		height = 10f * World.BaseWindowRect.height / 100f;
		bottomRect = new Rect(0f, World.BaseWindowRect.height - height, width, height - 10f);
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	internal void Draw()
	{
		if (Event.current.type == EventType.Repaint)
		{
			GUI.BeginGroup(displayRect);
			GUI.Label(new Rect(0f, 20f, displayRect.width, 20f), fpsText);
			GUI.Label(new Rect(0f, 0f, displayRect.width, 20f), versionText);
			GUI.EndGroup();
		}
	}

	internal void Update()
	{
		frames++;
		float now = Time.realtimeSinceStartup;
		// The rate updates only after more than 0.5 s have passed: 30 frames in 0.6 s give
		// "50.00". Until then the last rate is shown again.
		if (now > lastInterval + updateInterval)
		{
			fps = (float)frames / (now - lastInterval);
			frames = 0;
			lastInterval = now;
		}
		fpsText = " fps: " + fps.ToString("f2");
	}
}
