/*
 * Base component for held items; subclasses override proc, which gets the player, hand index and
 * button.
 */
using UnityEngine;

public class Equippable : MonoBehaviour {
        //action proc
        public virtual void proc(Player plr, int handI, string bttn){

        }
}
