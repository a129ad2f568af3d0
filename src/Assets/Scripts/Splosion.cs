/*
 * Destroys its GameObject once its particle system stops playing.
 */
using UnityEngine;

public class Splosion : MonoBehaviour
{
    void Update()
    {
        if (!particleSystem.isPlaying) { GameObject.Destroy(gameObject); }
    }
}
