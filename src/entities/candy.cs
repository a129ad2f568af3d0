/*
 * Touched by the player, lowers insanity by recoveryAmount and removes itself.
 */
using UnityEngine;

public class Candy : MonoBehaviour {

	public float recoveryAmount;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			InsanityMeter.Get().Insanity -= recoveryAmount;
			Destroy (this.gameObject);
		}
	}
	
}
