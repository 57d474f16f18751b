/*
 * Renders this camera into an off-screen texture at a fixed resolution and saves the result as a
 * PNG when takeShot is set. It can switch its light on for that render only, and can turn the
 * camera to follow a target.
 */
using UnityEngine;
using System.IO;

public class ScreenShotCam : MonoBehaviour {
	public bool takeShot = false;
	public bool autoTrackObject = false;
	public GameObject trackObject;
	public int resWidth = 1280;
	public int resHeight = 1024;
	public bool useFlashbulb = true;
	public string baseFilename = "screenshot.png";
	
	private void Activate() {
		camera.enabled = false;
		light.enabled = false;
	}
	
	private void OnPreCull() {
		// The light is lit just before this camera culls and switched off after it renders
		// (OnPostRender), so other cameras never see it.
		if (useFlashbulb) {
			light.enabled = true;
		}
	}
	
	public void OnPostRender() {
		light.enabled = false;
	}
	
	public string ScreenShotName() {
		return string.Format("{0}/{1}", Application.dataPath, baseFilename);
	}
		
	private void Update () {
		if (trackObject != null) {
			trackObject.layer = 8;
			if (autoTrackObject) {
				transform.LookAt(trackObject.transform);
			}
		}
	}
	
	private void LateUpdate () {
		if (takeShot) {
			// Uses a 24-bit depth buffer. ReadPixels reads from RenderTexture.active, so rt must
			// be made active after Render and released before both textures are destroyed.
			RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
			camera.targetTexture = rt;
			Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
			camera.Render();
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
			camera.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			string filename = ScreenShotName();
			// FileMode.Create overwrites the previous shot, because every shot uses the same name
			// under Application.dataPath.
			FileStream f = new FileStream(filename, FileMode.Create);
			BinaryWriter b = new BinaryWriter(f);
			b.Write(bytes);
			b.Close();
			f.Close();
			Debug.Log(string.Format("Took screenshot to: {0}", filename));
			takeShot = false;
		}
	}
}
