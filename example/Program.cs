/*
 * Runs the game headless. It registers the levels, boots level 0 and advances frames with
 * Engine.Step, while it sets input and sends the trigger and contact messages that the physics
 * stub never raises. It clicks the menu, walks right, touches the spikes, waits, passes the door
 * and touches the end, printing the drawn GUI lines after each step of the script.
 */
using UnityEngine;

// The game's start: plays the engine's part, with scripted input, and prints what the scripts draw.
public static class Program
{
	static void Show(string moment)
	{
		System.Console.WriteLine("== " + moment + " (level " + Application.loadedLevel + ", game time " + Time.time.ToString("0.00") + ")");
		foreach (var line in Engine.Drawn) { System.Console.WriteLine("  " + line); }
	}

	static Player Player() { return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>(); }

	public static void Main()
	{
		Levels.Register();
		Engine.Boot(0);
		Engine.Step();
		Show("Main menu");

		// GUI.Button flips y against Screen.height, so on the 800 by 600 screen this press lands
		// at GUI point (400, 315). The key is held for exactly one step, because the button reacts
		// to GetKeyDown.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height - 315, 0);
		Input.SetKey(KeyCode.Mouse0, true);
		Engine.Step();
		Input.SetKey(KeyCode.Mouse0, false);

		var player = Player();
		var ground = GameObject.Find("Ground").collider;
		player.GroundCheck.gameObject.SendMessage("OnTriggerEnter", ground);
		Input.SetAxis("Horizontal", 1);
		for (int i = 0; i < 75; i++)
		{
			Levels.StandOn(player, ground);
			Engine.Step();
		}
		Show("Walked right for 1.5 s to x = " + player.transform.position.x.ToString("0.0"));

		GameObject.Find("Spikes").SendMessage("OnTriggerEnter", player.collider);
		Engine.Step();
		System.Console.WriteLine("Touched the spikes: deaths " + GameController.Get().deathCount + ", time scale " + Time.timeScale);
		Engine.Step(125);
		player = Player();
		Show("Level reloaded, player back at x = " + player.transform.position.x.ToString("0.0"));

		Engine.Step(50);
		GameObject.Find("Door").SendMessage("OnTriggerEnter", player.collider);
		Engine.Step(2);
		Show("Through the door, level time kept: " + GameController.Get().timeSpent.ToString("0.00") + " s");

		GameObject.Find("End").SendMessage("OnTriggerEnter", Player().collider);
		Engine.Step();
		Show("End of game, deaths " + GameController.Get().deathCount);
	}
}
