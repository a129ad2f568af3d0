/*
 * Swaps which of two switch objects is visible when the player, inside this object's trigger,
 * presses the right mouse button; the right switch's current state decides the direction.
 */
using UnityEngine;

public class switches: MonoBehaviour
{

    public GameObject rightSwitch;
    public GameObject leftSwitch;
	// Use this for initialization
	void Start ()
	{

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player" && Input.GetKeyDown(KeyCode.Mouse1))
        {
            // Example: if the right switch is shown, it is hidden and the left one is shown; if it
            // is hidden, the left is hidden and the right is shown.
            bool b = rightSwitch.activeSelf;
            rightSwitch.SetActive(b);
            if (b == true)
            {
                rightSwitch.SetActive(false);
                leftSwitch.SetActive(true);
            }
            bool a = !b;
            leftSwitch.SetActive(b);
            if (a == true)
            {
                leftSwitch.SetActive(false);
                rightSwitch.SetActive(true);
            }
        }
    }
}
