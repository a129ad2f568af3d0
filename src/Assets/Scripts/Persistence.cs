/*
 * Keeps one Persistence across scene loads; later copies destroy their GameObjects when they wake.
 */
using UnityEngine;

public class Persistence : MonoBehaviour
{
    public bool Checkpoint = false;
    public Vector3 RespawnPosition;

    public static Persistence Singleton = null;
    void Awake()
    {
        if (Singleton != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(Singleton = this);
            transform.parent = null;
        }
    }
}
