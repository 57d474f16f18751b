using UnityEngine;

// Stand-in for the engine's grayscale image effect on the camera. Nothing is drawn here: it holds
// the ramp offset, and its enabled state says whether the effect would be on.
public class GrayscaleEffect : MonoBehaviour
{
	public float rampOffset;
}
