/*
 * Sword item whose box trigger is enabled only during a timed swing. Each non-trigger collider it
 * hits on the Enemy layer is destroyed, or killed through dieMF if it is a Koomba. A hit on
 * something with an EnemyCmmn also raises insanity by 10.
 */
using UnityEngine;

public class SwordOfDoom : Equippable
{
    BoxCollider Trigger;

    void Awake()
    {
        Trigger = GetComponent<BoxCollider>();
        Trigger.enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {
        // Trigger colliders are ignored.
        if (col.isTrigger) { return; }

        var layer = col.gameObject.layer;

        if (layer == LayerMask.NameToLayer("Enemy"))
        {
            var enemy = col.gameObject.GetComponent<EnemyCmmn>();
            if (enemy)
            {
                InsanityMeter.Get().Insanity += 10;
                var koomba = enemy as Koomba;
                if (koomba != null) { koomba.dieMF(transform.position); }
                else { GameObject.Destroy(col.gameObject); }
            }
            else { GameObject.Destroy(col.gameObject); }
        }
    }

    public override void proc(Player plr, int handI, string bttn)
    {
        if (Input.GetButtonDown(bttn))
        {
            // A busy hand makes Player.Hand.update skip proc, so a new swing can't start
            // mid-swing.
            plr.Hands[handI].Free = false;
            plr.Anim.SetTrigger("Swing" + handI);

            // Timeline: a 0.1 s windup, 0.25 s with the blade active, then 0.1 s before the hand
            // is free again.
            DelayedDelegates.Add(0.1f, () => 
            {
                Trigger.enabled = true;
                DelayedDelegates.Add(0.25f, () => 
                {
                    Trigger.enabled = false;
                    DelayedDelegates.Add(0.1f, () =>
                    {
                        plr.Hands[handI].Free = true;
                    });
                }); 
            });
        }
    }
}
