/*
 * Base for objects a button can trigger; proc does nothing by default.
 */
using UnityEngine;

public class Receiver : MonoBehaviour {
    
    public virtual void proc() { }
}
