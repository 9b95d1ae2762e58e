using UnityEngine;

public class FPS : MonoBehaviour {
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.

	public float updateInterval = 0.5f;

	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	private string displayString;
	
	public GUISkin customSkin;

	// Use this for initialization
	public void Start () {
		timeleft = updateInterval;
	}

	// Update is called once per frame
	public void Update () {
		// deltaTime is 0 while paused, and skipping the frame avoids a division by zero.
		if( Time.deltaTime <= 0.0f ) return;
		timeleft -= Time.deltaTime;
		// timeScale/deltaTime gives the unscaled rate: a deltaTime of 0.01 at timeScale 0.5 adds
		// 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0f ) {
			// This is the mean of the per-frame rates. It stays null, so the label is empty, until
			// the first interval ends.
			displayString = "fps : " + ""+(accum/frames).ToString("f2");
		
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
	
	public void OnGUI () {
		GUI.skin = customSkin;
		GUI.Label(new Rect(Screen.width - 100, 0, 90, 20), displayString, "fps");
	}
}
