/*
 * Equippable whose proc override is empty, so triggering it does nothing.
 */
using UnityEngine;


public class DoomsdayGlock : Equippable {
        //action proc
        public override void proc(Player plr, int handI, string bttn){

        }
}
