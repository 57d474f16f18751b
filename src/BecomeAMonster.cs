using UnityEngine;
using System.Collections;

/// <summary>
/// On the actor that Event_ChristopherTrap spawns: Transition swaps the actor for its monster and
/// hands that monster to the event as its boss.
/// </summary>
public class BecomeAMonster : MonoBehaviour {

	public GameObject			monsterTemplate;

	public IEnumerator Transition()
	{
		EUtils.setAllEmitters(gameObject, true);
		yield return new WaitForSeconds(1f);

		GameObject newMonster = (GameObject)Instantiate(monsterTemplate, transform.position, transform.rotation);

		Event_ChristopherTrap trap = (Event_ChristopherTrap)FindObjectOfType(typeof(Event_ChristopherTrap));
		if (trap) {
			trap.SetBossMonster(newMonster);
		}

		Destroy(gameObject);
	}
}
