/*
 * Whenever no cooldown remains, a 10-unit ray is cast along -right on the Player layer. On a
 * Player hit, a projectile is launched at angle degrees, with a speed chosen so its arc reaches
 * the hit point.
 */
using UnityEngine;

public class LobProjectile : MonoBehaviour
{
	public GameObject projectile;
	public float angle;
	public float cooldown;

	private float cd;

	// Update is called once per frame
	void Update ()
	{
		if (cd > 0)
		{
			cd -= Time.deltaTime;
			return;
		}

		var ray = new Ray(transform.position, -transform.right);
		var hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 10, (1 << LayerMask.NameToLayer("Player"))))
		{
			if(hit.collider.tag == "Player"){



				Vector2 player = hit.point;
				Vector2 pos = transform.position;
				float dif = (player - pos).magnitude;

				// From range = v²·sin(2θ)/g it follows that v = sqrt(range·g/sin 2θ); for example,
				// range 10, g 9.81 and angle 45 give about 9.9.
				float power = Mathf.Sqrt(dif * Physics.gravity.magnitude/Mathf.Sin(2 * angle * Mathf.Deg2Rad));
				// Any nonzero y Euler angle counts as facing the other way, which flips both the
				// tilt and the launch direction.
				int dir = transform.localEulerAngles.y > 0 ? -1 : 1;

				var rot = Quaternion.Euler(0, 0, angle * -dir);
				var proj = (GameObject)Instantiate(projectile, transform.position, rot);
				proj.rigidbody.velocity = -proj.transform.right * dir * power;

				Destroy(proj, 5);

				// The projectile ignores this object's collider for 0.25 seconds and is destroyed
				// after 5 seconds regardless.
				Physics.IgnoreCollision(proj.collider, collider, true);
				DelayedDelegates.Add(0.25f, () => {
					if(proj != null) {
						Physics.IgnoreCollision(proj.collider, collider, false);
					}
				});

				cd = cooldown;
			}		
		}
	}
}
