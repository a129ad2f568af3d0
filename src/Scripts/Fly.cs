/*
 * At Start the fly adds a trigger sphere of detectionRadius and remembers its start point. Until a
 * Player enters that sphere, it wanders under random forces and is pulled back harder the farther
 * it strays. After that, it chases the player sideways, keeps within a height band above it, and
 * drops bombs on cooldown.
 */
using UnityEngine;

public class Fly : EnemyCmmn {
    public float detectionRadius;
    public float speed;
    public GameObject bomb;
    public float cooldown;
    public float maxTetherDistance; //distance (in units) the fly will wander before returning to its position

    /// <summary>
    /// cd counts down in Update, and a bomb can only drop once it reaches zero or below.
    /// </summary>
    private float cd = 0;

    private Transform target;
    private Vector3 centerTether;
    
    private bool destroyed;

    // Use this for initialization
    void Start () {
        SphereCollider detect = gameObject.AddComponent<SphereCollider>();
        detect.isTrigger = true;
        detect.radius = detectionRadius;

        centerTether = transform.position;
    }

    // Update is called once per frame
    void Update () {
		if (cd > 0)
		{
            cd -= Time.deltaTime;
		}

        if(target) { //pursuing target
            Vector3 diff = (target.position - transform.position);
            Vector3 dir = diff.normalized;

            float height = transform.position.y - target.position.y;
            // The fly is pushed up when less than 5 units above the target and pushed down between
            // 5 and 20 units; above 20 it gets no vertical force.
            if(height <= 5) {
                rigidbody.AddForce(Vector3.up * (5 - height) * speed/2);
            } else if (height <= 20) {
                rigidbody.AddForce(Vector3.down * (height - 5) * speed/2);
            }

            rigidbody.AddForce(Vector3.right * dir.x * speed);
            
            // The fly drops only when the target is nearly straight below: dir (0.2, -0.98)
            // qualifies, but dir (0.5, -0.87) does not.
            if(cd <= 0 && Mathf.Abs(dir.x) < 0.3f && dir.y < 0) { //drop bomb
                GameObject bo = (GameObject)Instantiate(bomb, transform.position, Quaternion.identity);
                // The bomb ignores the fly's collider for 0.25 seconds so it can fall clear;
                // destroyed prevents the re-enable once the fly is gone.
                Physics.IgnoreCollision(bo.collider, collider, true);
                DelayedDelegates.Add(0.25f, () => {
                    if(bo != null && !destroyed) {
                        Physics.IgnoreCollision(bo.collider, collider, false);
                    }
                });
                cd = cooldown;
            }
        } else { //wandering
            // tetherStr is 1 at the center and 0 at maxTetherDistance or beyond. Halfway out it is
            // 0.5, giving a pull of 0.5×speed and random wander scaled by 1.5×speed.
            float tetherStr = Mathf.Max(0, 1 - (transform.position - centerTether).magnitude/maxTetherDistance);
            Vector2 tether = -((transform.position - centerTether).normalized * speed * (1-tetherStr));
            Vector2 random = tether + Random.insideUnitCircle * speed * 3 * tetherStr;
            
            rigidbody.AddForce(random);
        }
    }

    void OnTriggerEnter(Collider other) {
        if(other.tag == "Player") {
            target = other.transform;
        }
    }

    void OnDestroy() {
       destroyed = true;
    }
}
