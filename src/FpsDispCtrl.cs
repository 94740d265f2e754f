using UnityEngine;

public class FpsDispCtrl : MonoBehaviour {

	public int targetFps = 60;

	public float m_updateInterval = 0.5f;
	private float m_accumulated = 0f;
	private int m_numFrames = 0;

	// Use this for initialization
	void Start () {
		Application.targetFrameRate = targetFps;
	}
	
	// Update is called once per frame
	void Update () {
		// Counting unscaled time means slow motion or pause does not change the reading.
		this.m_accumulated += Time.unscaledDeltaTime;
		this.m_numFrames++;
		if (this.m_accumulated >= this.m_updateInterval)
		{
			// Example: 15 frames over 0.5 s gives 30.0 FPS.
			float fps = ((float)this.m_numFrames) / this.m_accumulated;
			string fpsStr = string.Format("{0:F1} FPS", fps);
			guiText.text = fpsStr;
			
			this.m_accumulated = 0f;
			this.m_numFrames = 0;
		}
	}
}
