using UnityEngine;

// Stand-in for the frame-rate counter on the FPS object: every updateInterval seconds it writes the
// measured frames per second into the GUIText beside it, and with AutoDegrade on it lowers the
// quality level a step whenever the rate is low.
public class HUDFPS : MonoBehaviour
{
	const float LOW_FPS = 20f;

	public float updateInterval = 0.5f;
	public bool AutoDegrade;

	float accum;
	int frames;

	void Update()
	{
		accum += Time.deltaTime;
		++frames;
		if (accum < updateInterval)
			return;

		float fps = frames / accum;
		GUIText label = GetComponent<GUIText>();
		if (label)
			label.text = fps.ToString("f2") + " FPS";
		if (AutoDegrade && fps < LOW_FPS && QualitySettings.currentLevel > QualityLevel.Fastest)
			QualitySettings.currentLevel = QualitySettings.currentLevel - 1;

		accum = 0f;
		frames = 0;
	}
}
