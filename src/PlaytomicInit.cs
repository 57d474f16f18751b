using UnityEngine;

public class PlaytomicInit : MonoBehaviour 
{
	// Use this for initialization
	void Awake ()
	{
		// Initialize the API https://dashboard.playtomic.com/
		Playtomic.Initialise(0, "YOUR_PLAYTOMIC_API_KEY");
		
		// Initialize the log so we can track editor events
		if (Playtomic.Log.Enabled == false)
		{
			// Starts the log if it is not already running.
			Playtomic.Log.View();
		}
	}
}
