using UnityEngine;

public class Tweak_DeadHusband : MonoBehaviour {
	void Start () {
		// move way down so I can turn him on from state flags instead of off
		CharacterController cc = (CharacterController)GetComponent(typeof(CharacterController));
		// Starts 1000 units below the scene so it can be brought up later by other code.
		cc.Move(Vector3.down * 1000);
	}
	
	void Update() {
		if (Vector3.Distance(transform.position, Hero.instance.transform.position) < 30f)
		{
			Vector3 targetPos = Hero.instance.transform.position - transform.position;
			// The large fixed y tilts the look direction almost straight up, giving only a slight
			// lean toward the hero.
			transform.rotation = Quaternion.LookRotation(new Vector3(targetPos.x, 100, targetPos.z));
		}
	}
	
}
