/*
 * Empty MonoBehaviour base class; Koomba derives from it.
 */
using UnityEngine;

public class EnemyCmmn : MonoBehaviour {
}
