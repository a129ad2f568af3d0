using UnityEngine;

public class spikes : MonoBehaviour
{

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
            // Kills the player with an explosion force of 600 from the spike's position.
            other.gameObject.GetComponent<Player>().die(transform.position, 600);
        }
    }
}
