/*
 * While a Hero is inside this trigger, hintText is shown through the MyGUI on the object named
 * Main Camera, and the hint is cleared to null when the Hero leaves.
 */
using UnityEngine;

public class HintRegion : MonoBehaviour {

	public string			hintText;

	void OnTriggerEnter(Collider byWho)
	{
		Hero hero = byWho.GetComponent<Hero>();

		if (hero != null) {
			GameObject go = GameObject.Find("Main Camera");
			go.GetComponent<MyGUI>().SetHintText(hintText);
		}
	}
	
	void OnTriggerExit(Collider byWho)
	{
		Hero hero = byWho.GetComponent<Hero>();
		
		if (hero != null) {
			GameObject go = GameObject.Find("Main Camera");
			go.GetComponent<MyGUI>().SetHintText(null);
		}
	}

}
