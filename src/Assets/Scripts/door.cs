/*
 * Player entering notifies GameController, then loads the next scene by build index.
 */
using UnityEngine;

public class door : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
			GameController.Get().OnLevelChange();
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
