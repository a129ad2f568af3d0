/*
 * After timer seconds the bomb spawns Splosion and switches to expSprite. A tenth of a second
 * later it kills each Player-tagged collider within explosionRadius and destroys itself.
 * IsExisting is cleared in OnDestroy, which stops either queued callback from acting on a
 * destroyed bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public float explosionRadius;
    public Sprite expSprite;
	public float timer;
    public GameObject Splosion;

	private bool IsExisting = true;
	
	void Start () {
		DelayedDelegates.Add(timer, () => {
			if (!IsExisting)
			{
				return;
			}

			Instantiate(Splosion, transform.position, transform.rotation);

			(GetComponent<Renderer>() as SpriteRenderer).sprite = expSprite;
            DelayedDelegates.Add(0.1f, () => {
				if (!IsExisting)
				{
					return;
				}

				// The radius is used exactly as set and is not scaled by the transform.
				Collider[] colliders = Physics.OverlapSphere(transform.position, explosionRadius);
                foreach(Collider col in colliders){
                    if(col.tag == "Player") {
                        col.gameObject.GetComponent<Player>().die(transform.position, 600);
                    }
                }
                Destroy(gameObject);               
            });
		});
	}

	private void OnDestroy()
	{
		IsExisting = false;
	}
}
