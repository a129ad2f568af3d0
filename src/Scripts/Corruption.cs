/*
 * Tints a sprite with a random purple-blue base colour, then pulses its blue and alpha slowly each
 * frame.
 */
using UnityEngine;

public class Corruption : MonoBehaviour
{
	private SpriteRenderer SR;
	private Color Base;

	public float TB;

	private void Awake()
	{
		SR = GetComponent<SpriteRenderer>();
		TB = Random.Range(0.0f, 360);
		Base = new Color(Random.Range(0.6f, 0.7f), Random.Range(0.4f,0.5f), Random.Range(0.8f,0.99f), Random.Range(0.5f, 0.7f));
	}

	private void Update()
	{
		var col = Base;
		// TB advances on both lines, so each sine drifts at its own rate.
		col.b *= 0.95f+0.05f*Mathf.Sin(TB += Time.deltaTime * 0.1f);
		col.a *= 0.9f+0.1f*Mathf.Sin((TB += Time.deltaTime + 0.3f) * 0.2f);
		SR.color = col;
	}
}
