/*
 * Base class for tests that run against one shared static engine. It resets the engine, registers
 * levels and fixes the random seed before each test, so tests cannot run in parallel. It then
 * offers helpers that step frames, click, boot level one, read the clock label, and build bodies
 * and Koomba enemies.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world with the game's levels registered.
public abstract class World
{
	protected World()
	{
		Engine.Reset();
		Levels.Register();
		// A fixed seed makes random-driven behaviour repeat across runs.
		Random.seed = 7;
	}

	/// <summary>
	/// At 0.02 seconds per step scaled by timeScale, one second is 50 steps; subtracting 0.001
	/// stops float error from rounding 50.0001 up to 51.
	/// </summary>
	protected static void Seconds(float s) { Engine.Step(Mathf.CeilToInt(s / (0.02f * Time.timeScale) - 0.001f)); }

	protected static void Click(float x, float guiY)
	{
		// GUI y counts from the top but mouse position from the bottom, so it is flipped.
		Input.mousePosition = new Vector3(x, Screen.height - guiY, 0);
		Input.SetKey(KeyCode.Mouse0, true);
		Engine.Step();
		Input.SetKey(KeyCode.Mouse0, false);
	}

	// Level 1 as the game reaches it: from the menu.
	protected static Player StartLevelOne()
	{
		Engine.Boot(0);
		Application.LoadLevel(1);
		Engine.Step(2);
		return FindPlayer();
	}

	protected static float Clock()
	{
		var label = Engine.Drawn.Find(l => l.Contains("Time: "));
		// Adding 6 skips "Time: "; the invariant culture parses the decimal point in any locale.
		return float.Parse(label.Substring(label.IndexOf("Time: ") + 6), System.Globalization.CultureInfo.InvariantCulture);
	}

	protected static Collider Body(string name, Vector3 position, string tag, string layer)
	{
		var go = Levels.Object(name, position, tag, layer);
		// With gravity off, the body stays where it was placed.
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<BoxCollider>();
		go.SetActive(true);
		return go.collider;
	}

	protected static Player FindPlayer() { return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>(); }

	protected static void Enter(Component target, Component other) { target.gameObject.SendMessage("OnTriggerEnter", other.collider); }

	protected static void Touch(Component target, Collider other, Vector3 normal)
	{
		target.gameObject.SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint(other.transform.position, normal)));
	}

	protected static Koomba Koomba(Vector3 position)
	{
		var go = Levels.Object("Koomba", position, "Enemy", "Enemy");
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<Animator>();
		go.AddComponent<LobProjectile>();
		var koomba = go.AddComponent<Koomba>();
		// The ground check sits half a unit below the Koomba.
		koomba.GroundCheck = Levels.Child("GroundCheck", go, Vector3.down * 0.5f).AddComponent<TriggerHelper>();
		return Levels.Activate(koomba);
	}
}
