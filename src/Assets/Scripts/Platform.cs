/*
 * One-way platform: a player entering while moving upward passes through the parent's collider
 * until leaving this trigger.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (other.rigidbody.velocity.y > 0)
            {
                Physics.IgnoreCollision(other, transform.parent.collider, true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            Physics.IgnoreCollision(other, transform.parent.collider, false);
        }
    }
}
