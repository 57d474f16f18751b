using UnityEngine;

public class EventRegion_Spiderbeast_End : MonoBehaviour
{
	public GameObject			eventStartObject;
	
	
	
	
	
	
	private void OnTriggerEnter(Collider byWho)
	{
		// With no start object assigned, entering this trigger does nothing.
		if( eventStartObject ){
			eventStartObject.GetComponent<EventRegion_Spiderbeast>().heroGotToEnd = true;
		}
	}
}
