/*
 * Each time a Player enters its trigger, the cactus has about a one-in-five chance to arm: it
 * plays Splode and calls boom 1.5 seconds later. Once armed, later entries only update Target.
 * boom spawns Splosion and kills Target only if Target is still inside the scaled collider radius.
 */
using UnityEngine;

public class CactusOfDoom : MonoBehaviour
{
	private bool IsExisting = true;

	private Animator Anim;
	private	Transform Trnsfrm;
	public GameObject Splosion;

	private GameObject Target;

	private bool IsSplodin;

	private void Awake()
	{
		Trnsfrm = transform;
		Anim = GetComponent<Animator>();
	}

	private void boom()
	{
		if (!IsExisting)
		{
			return;
		}

		Instantiate(Splosion, transform.position, transform.rotation);

		if (Target != null)
		{
			var Splode = GetComponent<SphereCollider>();
			// For example, a radius of 2 with localScale.x 3 gives a kill distance of 6.
			var Distance = Splode.radius * Trnsfrm.localScale.x;
			if (Vector3.Distance(Target.transform.position, Trnsfrm.position) < Distance)
			{
				Target.GetComponent<Player>().die(Trnsfrm.position, 1500);
			}
		}
		
		Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag != "Player")
		{
			return;
		}

		if (IsSplodin)
		{
			Target = col.gameObject;
		}
		else
		{
			var random = Random.Range(0.0f, 1.0f);
			if (random > 0.8f)
			{
				Anim.SetTrigger("Splode");

				DelayedDelegates.Add(1.5f, () => {
					boom();
				});
				Target = col.gameObject;
				IsSplodin = true;
			}
		}
	}

	private void OnDestroy()
	{
		IsExisting = false;
	}
}
