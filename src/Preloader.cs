using UnityEngine;

public class Preloader : MonoBehaviour {
	
	private Daltavik daltavik;
	private float timeShown = 0;
	private bool hasClicked = false;
	private GUIStyle blank;
	
	
	// logo area
	private Rect logoRect;
	
	void Start() {
		GameObject obj = GameObject.Find("Daltavik");
		// Assumes the Daltavik object exists here, unlike the main menu which checks for null.
		daltavik = (Daltavik)obj.GetComponent(typeof(Daltavik));
		blank = new GUIStyle();
		
		logoRect = new Rect((Screen.width - daltavik.logo.width)/2, (Screen.height - daltavik.logo.height)/2, daltavik.logo.width, daltavik.logo.height);
		
		daltavik.BeginLogo(logoRect);
	}
	
	void OnGUI() {
		// logos
		if (!daltavik.DrawLogo()) {
			// An invisible full-screen button: a click anywhere but the logo skips the splash.
			if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, blank)) { hasClicked = true; }  
		}
	}
	
    void Update() {
		timeShown += Time.deltaTime;
		// Background fades from black to 0.73 grey over 2.3 seconds, the same time after which the
		// next level loads on its own.
		float grey = Mathf.Lerp(0, 0.73f, timeShown / 2.3f);
		camera.backgroundColor = new Color(grey, grey, grey);
		
		// Nothing loads until the streamed level is fully downloaded, whatever the time or clicks.
		bool level1Ready = Application.GetStreamProgressForLevel("Introduction") >= 1.0f;
		if (level1Ready) {
			if (hasClicked || timeShown > 2.3f) {
				daltavik.EndLogo();
				Application.LoadLevel("Introduction");
			}
		}
	}
	
	
}
