/*
 * When the player enters its trigger, computes a score from the recorded play time and shows it in
 * a centred box.
 */
using UnityEngine;

public class EndGame : MonoBehaviour {

	private const float scoreCoeff = 10000000;
	private const float timeToComplete = 300;

	bool finished;
	float score;
	float deaths;
	float insanity;

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Player") {
			finished = true;
			deaths = GameController.Get().deathCount;
			float time = GameController.Get().timeSpent;
			insanity = InsanityMeter.Get().Insanity;
			// Score falls as time grows: 600 seconds gives 10,000,000 × 300 / 600 = 5,000,000.
			score = scoreCoeff * (timeToComplete / time);
		}
	}

	void OnGUI() {
		if (finished) {
			string finishText = "Congratulations, you have beaten the game!\nYour score is:\n" + (int)score + "\nWe hope you liked it!";
			Vector2 size = GUI.skin.box.CalcSize(new GUIContent(finishText));
			GUI.Box(new Rect(Screen.width / 2 - size.x / 2, Screen.height / 2 - size.y / 2, size.x, size.y), finishText);
		}
	}
}
