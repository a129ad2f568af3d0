using UnityEngine;

public class loadlevel3 : MonoBehaviour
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
            // Always loads build index 3, whatever the current level.
            Application.LoadLevel(3);
        }
    }
}
