using UnityEngine;

public class Spinner : MonoBehaviour
{
	void Awwake ()
    {
        LP = transform.localPosition;
	}

    Vector3 LP;
    Vector3 DesP;

	// Update is called once per frame
	void Update ()
    {
        // 72000 to 90000 degrees per second, re-randomised each frame: 200 to 250 turns per
        // second.
        transform.Rotate(new Vector3(0, 0, Time.deltaTime * Random.Range(0.8f, 1) * 90000));
    }
}
