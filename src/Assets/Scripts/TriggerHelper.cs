/*
 * Counts colliders inside this trigger; check reports whether any are present.
 */
using UnityEngine;

public class TriggerHelper : MonoBehaviour
{
    private int Reference = 0;

	void OnTriggerEnter(Collider col)
    {
        Reference++;
    }

    void OnTriggerExit(Collider col)
    {
        Reference--;
    }

    public bool check() { return Reference > 0; }
}
