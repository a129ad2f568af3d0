/*
 * On the player's first entry, shows a full-screen tutorial texture until Escape is held. Then
 * this object is destroyed.
 */
using UnityEngine;

public class SpikesTrigger : MonoBehaviour
{
    public Texture2D tutorial;
    public bool tut;

    /// <summary>
    /// The trigger whose tutorial is currently shown.
    /// </summary>
    private static SpikesTrigger Last = null;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            tut = true;
            // A newer tutorial replaces the older one by destroying its object.
            if (Last != null)
            {
                Destroy(Last.gameObject);
            }
            Last = this;
        }
    }

    void OnGUI()
    {
        if (tut)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tutorial);
            if (Input.GetKey(KeyCode.Escape) == true)
            {
                Destroy(gameObject);
                Last = null;
            }
        }
    }

}
