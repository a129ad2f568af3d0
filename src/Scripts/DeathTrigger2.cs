/*
 * Trigger that stops the player's vertical motion and calls die with a randomised point below the
 * player.
 */
using UnityEngine;

public class DeathTrigger2 : MonoBehaviour {
        // Use this for initialization
        void Start () {
                Debug.Log(gameObject.name);
        }

        // Update is called once per frame
        void Update () {

        }

        void OnTriggerEnter (Collider other){
                if(other.gameObject.tag == "Player"){
			Vector3 vel = other.rigidbody.velocity;
			vel.y = 0;
			other.rigidbody.velocity = vel;
                        // The int overload of Random.Range excludes its maximum, so the x offset
                        // is -2, -1, 0 or 1.
                        other.gameObject.GetComponent<Player>().die(other.transform.position + new Vector3(Random.Range(-2,2),-3,0),600);
                }
        }
}
