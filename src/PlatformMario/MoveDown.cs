/*
 * After proc, slides down at 5 units per second until distance passes 1; distance is never reset,
 * so a later trigger moves only one frame's step.
 */
using UnityEngine;

public class MoveDown : Receiver {

	public bool flag;
	public float distance;

	void Update(){
		if(flag){
			transform.Translate(Vector3.down * Time.deltaTime * 5);
			distance += Time.deltaTime* 5;
			if(distance > 1) flag = false;
		}
	}
	
	public void Move(){
		flag = true;
	}

	public override void proc(){
		Move();
	}
}
