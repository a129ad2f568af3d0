/*
 * Trigger that passes its own tag to any Koomba that enters it.
 */
using UnityEngine;

public class MarkerHlpr : MonoBehaviour {
        void OnTriggerEnter(Collider col)
        {
		Koomba k = col.gameObject.GetComponent<Koomba>();
		if(k){
			k.marker(this.gameObject.tag);
		}
        }
}
