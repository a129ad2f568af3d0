/*
 * Keeps one scene-surviving record of deaths, play time and respawn position, and draws the
 * running time. Time is added to timeSpent at level changes and at deaths after a checkpoint, and
 * otherwise measured from timeMarker.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public static GameController instance;
	public int deathCount;
	public float timeSpent;	
	public Vector3 respawnPos;

	float timeMarker;
	bool checkpoint, drawTime;
	bool shouldUpdateTimeOnLevelLoad = true;

	/// <summary>
	/// Created on first use and kept across scene loads.
	/// </summary>
	public static GameController Get(){
		if(!instance){
			GameObject obj = new GameObject("GameContoller");
			instance = obj.AddComponent<GameController>();
			DontDestroyOnLoad(obj);

			instance.timeMarker = Time.time;
		}
		return instance;
	}
	
	public void OnLevelChange(){
		timeSpent += Time.time - timeMarker;
		checkpoint = false;
		shouldUpdateTimeOnLevelLoad = true;
	}
	
	public void Died(){
		// Dying after a checkpoint keeps the time up to the death; otherwise the time since the
		// last marker is dropped. The clock restarts either way.
		if(checkpoint){
			timeSpent += Time.time - timeMarker;
			checkpoint = false;
		}
		timeMarker = Time.time;
		deathCount++;
	}
	
	public void Checkpoint(Vector3 newResp){
		Debug.Log("test");
		respawnPos = newResp;
		checkpoint = true;
	}
	
	void OnLevelWasLoaded(int i){
		// Scene 0 shows no timer.
		drawTime = i>0;
		if(shouldUpdateTimeOnLevelLoad){
			respawnPos = GameObject.FindGameObjectWithTag("Player").transform.position;
			shouldUpdateTimeOnLevelLoad = false;
			timeMarker = Time.time;
		}
	}

	void OnGUI(){
		if(drawTime){
			string text = "Time: " + (timeSpent + (Time.time - timeMarker)).ToString("00.0");
			Vector2 size = GUI.skin.label.CalcSize(new GUIContent(text));
			GUI.Label(new Rect(Screen.width - size.x, 0, size.x, size.y), text);
		}
	}

}
