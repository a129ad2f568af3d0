/*
 * Pressure plate that swaps its sprite and calls its Receiver when something on the player,
 * interactable, enemy or grapple layers is within 0.35 of a point just below it.
 */
using UnityEngine;

public class ElButton : MonoBehaviour {
	
	public Sprite PressedSpr;
	SpriteRenderer SR;
	Sprite DePressedSpr;
	bool Pressed;
	public Receiver Action;
	void Awake ( ) {
		SR = GetComponent<SpriteRenderer>();
		DePressedSpr = SR.sprite;
	}
	
	void  Update () {
		Collider[] cols = Physics.OverlapSphere(transform.position + transform.up * -0.2f,0.35f,
			1 << LayerMask.NameToLayer("Player") 
			| 1 << LayerMask.NameToLayer("Interactable") 
			| 1 << LayerMask.NameToLayer("Enemy")
			| 1 << LayerMask.NameToLayer("Grapple")
			);
		// Acts only on a change, so proc runs once per press rather than every frame held.
		if((cols.Length != 0) != Pressed) {
			if(Pressed) {
				SR.sprite = DePressedSpr;
			} else {
				SR.sprite = PressedSpr;
				if(Action != null) {
					Action.proc();
				}
			}
			Pressed = !Pressed;
		}
	}
}
