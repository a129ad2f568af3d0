/*
 * Moves any rigidbody entering a trigger tagged PortalOne or PortalTwo to the other portal's
 * position and pushes it along that portal's forward direction, releasing the grapple first. Each
 * teleport turns teleporting off on both portals, and the source portal turns back on after five
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour
{
	
	public Transform portalOne;
	public Transform portalTwo;
	public GameObject player;
	public Vector3 normal;
	public GameObject grapple;
	public bool canTeleport;
	// Update is called once per frame
	void Update () {
		portalOne = GameObject.FindGameObjectWithTag ("PortalOne").transform;
		portalTwo = GameObject.FindGameObjectWithTag ("PortalTwo").transform;
		player = GameObject.FindGameObjectWithTag ("Player");
		grapple = GameObject.FindGameObjectWithTag ("Grapple");
		// While teleporting is off, a new three-second timer starts on every frame, and each one
		// turns teleporting back on when it ends.
		if (canTeleport == false) {
				StartCoroutine(timer (3.0f));
		}
	}
	
	
	void OnTriggerEnter(Collider objCollider){
		float speed = objCollider.rigidbody.velocity.magnitude;
		// The speed computed above is not used.
		if (tag == "PortalOne" && canTeleport == true) {
			StartCoroutine(tpEnumerator(objCollider));
			} 
		else if(tag == "PortalTwo" && canTeleport == true) {
			StartCoroutine(tp2Enumerator(objCollider));
			}
	}
	IEnumerator tpEnumerator(Collider collider){
		normal = portalTwo.forward;
		if(grapple != null)
		{
			grapple.GetComponent<Grapple>().release();
		}
		collider.transform.position = portalTwo.position;
		collider.rigidbody.AddForce(normal);
		canTeleport = false;
		// Turning the destination off stops it sending the object straight back when it appears
		// inside that portal's trigger.
		portalTwo.GetComponent<Portal>().canTeleport = false;
		yield return new WaitForSeconds(5);
		canTeleport = true;
	}
	IEnumerator tp2Enumerator(Collider collider)
	{
		normal = portalOne.forward;
		if(grapple != null)
		{
			grapple.GetComponent<Grapple>().release();
		}

		collider.transform.position = portalOne.position; 
		collider.rigidbody.AddForce(normal);
		canTeleport = false;
		portalOne.GetComponent<Portal>().canTeleport = false;
		yield return new WaitForSeconds(5);
		canTeleport = true;
	} 
	IEnumerator timer(float time)
	{
		yield return new WaitForSeconds (time);
		canTeleport = true;
	}
}
