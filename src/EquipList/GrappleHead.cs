/*
 * Passes the helper's first collision to its Grapple after removing its sphere collider.
 */
using UnityEngine;

public class GrappleHead : MonoBehaviour {
	[HideInInspector]
	public Grapple Parent;
	void  OnCollisionEnter ( Collision col ) {
		SphereCollider hlpr = GetComponent<SphereCollider>();
		if(hlpr == null) {
			return;
		}
		Destroy(hlpr);
		Parent.set(col);
	}
}
