/*
 * When the player enters, records the world-space centre of its box collider as the respawn point
 * and plays its fly animation.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

	void OnTriggerEnter(Collider col){
		if(col.gameObject.tag == "Player"){
			GameController.Get().Checkpoint(transform.TransformPoint(GetComponent<BoxCollider>().center));
			GetComponent<Animator>().SetTrigger("Fly");
		}
	}
}
