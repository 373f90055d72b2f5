using UnityEngine;
using UnityEngine.UI;

public class FPS_Counter : MonoBehaviour 
{
	public Text txtFps;

	// FPS accumulation storage
	private int frameCount = 0;
	private float dt = 0.0f;
	private float fps = 0.0f;

	//Public
	public string formatedString = "{value} FPS";
	public float updateRateSeconds = 4.0F;
	
	//Update be called every frame, if the MonoBehaviour is enabled.
	void Update () 
	{
		//Measure average frames per second
		frameCount++;
		dt += Time.unscaledDeltaTime;
		// Refreshes updateRateSeconds times per second of unscaled time; a value of 4 recomputes
		// every 0.25 s.
		if (dt > 1.0/updateRateSeconds)
		{
			fps = frameCount / dt ;
			frameCount = 0;
			// Subtracts instead of zeroing, so leftover time carries into the next window.
			dt -= 1.0f/updateRateSeconds;
		}
		
		txtFps.text = formatedString.Replace("{value}", System.Math.Round(fps, 1).ToString("0.0"));
	}
}
