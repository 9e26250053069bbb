using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	private Text text;

	// Attach this to a UI Text to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.
	public float updateInterval = 0.5f;
	
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

	void Start()
	{
		text = GetComponent<Text>();

		timeleft = updateInterval;
	}

	void Update()
	{
		// A paused time scale of zero gives a zero delta time, so paused frames are not counted.
		if (Time.timeScale == 0)
		{
			return;
		}

		timeleft -= Time.deltaTime;
		// Adds each frame's instantaneous FPS, corrected by the time scale.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
			
		// Interval ended - update GUI text and reset
		if (timeleft <= 0.0)
		{
			// Mean of the per-frame FPS values over the interval.
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS", fps);

			text.text = format;

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
