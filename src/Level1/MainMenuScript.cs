/*
 * Draws the main menu: a Start button that loads scene 1 and a Quit button, both centred
 * horizontally.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
	
	public Texture2D backGroundTexture;
	public int buttonWidth = 100;
	public int buttonHeight = 30;
	public int buttonSpacing = 70;
	public int buttonYStart = 300;
	
	void Awake () {
		// Creates the game controller before scene 1 loads, so its load handler sets the respawn
		// point and starts timing.
		GameController.Get();
	}

	void OnGUI () {
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), backGroundTexture);
		
		int yPos = buttonYStart;
		if(GUI.Button(new Rect(Screen.width/2 - buttonWidth/2,yPos,buttonWidth,buttonHeight), "Start")) {
			Application.LoadLevel(1);
		}
		
		yPos += buttonSpacing;
		
		if(GUI.Button(new Rect(Screen.width/2 - buttonWidth/2,yPos,buttonWidth,buttonHeight), "Quit")) {
			Application.Quit();
		}
	}
}
