using UnityEngine;

public class EventRegion_Spiderbeast_End : MonoBehaviour
{
	public GameObject			eventStartObject;
	
	
	
	
	
	
	private void OnTriggerEnter(Collider byWho)
	{
		// Only the hero counts, and with no start object assigned entering this trigger does nothing.
		if( eventStartObject && byWho.gameObject == Hero.instance.gameObject ){
			eventStartObject.GetComponent<EventRegion_Spiderbeast>().heroGotToEnd = true;
		}
	}
}
