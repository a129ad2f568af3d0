/*
 * Launch pad that bounces nearby bodies upward when the player comes within range (if Automatic)
 * or when a button calls proc, then restores its sprite after a delay.
 */
using UnityEngine;

public class Spring : Receiver {

	public Sprite SprungSpr;
	public bool Automatic = true;
	SpriteRenderer SR;
	bool Sprung;

	void  Awake () {
		SR = GetComponent<SpriteRenderer>();
	}
	
	void  Update () {
		if(Sprung || !Automatic) {
			return;
		}
		Collider[] cols = Physics.OverlapSphere(transform.position,0.35f,
			1 << LayerMask.NameToLayer("Player") 
			);
		if(cols.Length != 0) {
			// Handed to DelayedDelegates every frame the player is in range; the Sprung check in
			// proc makes the extra calls do nothing.
			DelayedDelegates.Add(0.2f,delegate() { proc(); });
		}
	}
	
	public override void proc ( ) {
		if(Sprung) {
			return;
		}
		Sprung = true;
		Sprite orig = SR.sprite;
		SR.sprite = SprungSpr;
		Collider[] cols = Physics.OverlapSphere(transform.position,0.35f,
			1 << LayerMask.NameToLayer("Player") 
			| 1 << LayerMask.NameToLayer("Interactable") 
			| 1 << LayerMask.NameToLayer("Enemy")
			);
		foreach(var i in cols) {
			if(i.rigidbody != null) {
				// Velocity is cut to 40% before the upward force of 1200 along the spring's up
				// axis.
				i.rigidbody.velocity = i.rigidbody.velocity * 0.4f;
				i.rigidbody.AddForce(transform.up * (1200));
			}
		}
		DelayedDelegates.Add(1,delegate() {
			SR.sprite = orig;
			Sprung = false;
		});
	}
}
