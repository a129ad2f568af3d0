/*
 * Each physics step, eases the camera's local position toward an offset from the player toward
 * target.MPos, keeping its own depth and no rotation.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    public Player target;

    Vector3 Offset = Vector3.zero;
    
	// Use this for initialization
	void Start () {

	}

    void FixedUpdate(){
        Vector3 TPos = target.Trnsfrm.position;
        Vector3 Dif = (target.MPos - TPos) * 0.5f;
		float M = Dif.magnitude;
		if (M > 0.01f)
		{
			// Shrinks diagonal offsets: (3,4) has length 5 and gets scaled by 5/7, while
			// axis-aligned offsets keep their length.
			Dif *= M / (Mathf.Abs(Dif.x) + Mathf.Abs(Dif.y));
		}
		Offset = Vector3.Lerp(Offset, Dif, 0.15f);
        Vector3 Off = Offset * 0.7f;
        Off.z = transform.localPosition.z;
        transform.localPosition = Vector3.Lerp(transform.localPosition, Off, 0.1f);
        transform.rotation = Quaternion.identity;
    }
}
