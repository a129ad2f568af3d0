/*
 * Registers a builder for levels 0, 1 and 2 with Engine and supplies the helpers they share. Every
 * helper object starts inactive, so the stubbed GameObject holds back Awake while components are
 * added and fields are set, and Activate then wakes them together. Levels 1 and 2 share the
 * player, camera, meter and ground helpers, and differ in their triggers and in level 1's
 * CameraFollow. The sword and grapple prefabs are built inactive and handed to the player.
 */
using UnityEngine;

// The scenes, made in code: each builder creates a level's objects as the scene would, fields filled, then activated.
public static class Levels
{
	public static void Register()
	{
		Engine.RegisterLevel(0, () => {
			Camera(null);
			var menu = Object("Main Menu", Vector3.zero).AddComponent<MainMenuScript>();
			menu.backGroundTexture = Texture("Menu Background");
			Activate(menu);
		});
		Engine.RegisterLevel(1, () => {
			var player = Player(Vector3.zero);
			InsanityMeter();
			Ground();
			Trigger<spikes>("Spikes", new Vector3(12, -0.3f, 0));
			Trigger<door>("Door", new Vector3(20, 0, 0));
			// The camera is already active here, so any Awake on CameraFollow runs inside
			// AddComponent, before target is set on the next line.
			var follow = Camera(player.transform).gameObject.AddComponent<CameraFollow>();
			follow.target = player;
		});
		Engine.RegisterLevel(2, () => {
			var player = Player(Vector3.zero);
			Camera(player.transform);
			InsanityMeter();
			Ground();
			Trigger<EndGame>("End", new Vector3(6, 0, 0));
		});
	}

	/// <summary>
	/// Keeping the object inactive defers Awake until Activate. A layer name that NameToLayer does
	/// not know gives -1.
	/// </summary>
	public static GameObject Object(string name, Vector3 position, string tag = "Untagged", string layer = "Default")
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	/// <summary>
	/// The child stays active itself but is inactive in the hierarchy while its parent is, so it
	/// wakes with the parent. It is parented first so that localPosition is measured from the
	/// parent.
	/// </summary>
	public static GameObject Child(string name, GameObject parent, Vector3 localPosition)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Activate<T>(T component) where T : Component
	{
		component.gameObject.SetActive(true);
		return component;
	}

	public static Texture2D Texture(string name)
	{
		var texture = new Texture2D(32, 32);
		texture.name = name;
		return texture;
	}

	public static Sprite Sprite(string name) { return UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f)); }

	public static SpriteRenderer Backdrop(string name, Vector3 position, string tag = "Untagged")
	{
		var sr = Object(name, position, tag).AddComponent<SpriteRenderer>();
		sr.sprite = Sprite(name);
		return Activate(sr);
	}

	public static Camera Camera(Transform parent)
	{
		var cam = Object("Main Camera", new Vector3(0, 0, -10), "MainCamera").AddComponent<Camera>();
		if (parent) { cam.transform.parent = parent; }
		return Activate(cam);
	}

	public static T Trigger<T>(string name, Vector3 position) where T : MonoBehaviour, new()
	{
		var go = Object(name, position);
		go.AddComponent<BoxCollider>().isTrigger = true;
		return Activate(go.AddComponent<T>());
	}

	public static BoxCollider Ground()
	{
		var box = Object("Ground", new Vector3(0, -1, 0)).AddComponent<BoxCollider>();
		box.size = new Vector3(40, 1, 1);
		return Activate(box);
	}

	public static InsanityMeter InsanityMeter()
	{
		var meter = Object("Insanity Meter", Vector3.zero).AddComponent<InsanityMeter>();
		// The bad backdrop at z 9 lies one unit nearer the camera's starting z of -10 than the
		// good one at z 10.
		meter.goodBackground = Backdrop("Good Background", new Vector3(0, 0, 10)).gameObject;
		meter.badBackground = Backdrop("Bad Background", new Vector3(0, 0, 9)).gameObject;
		meter.Eyes = new GameObject[0];
		return Activate(meter);
	}

	public static Player Player(Vector3 position)
	{
		var go = Object("Player", position, "Player", "Player");
		// Only FreezePositionZ is acted on by the stubbed Rigidbody.Step. The rotation flags are
		// kept, but no rotation is simulated.
		go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		go.AddComponent<SphereCollider>();
		go.AddComponent<Animator>();
		var player = go.AddComponent<Player>();
		// The ground check sits 0.5 below the centre, at the bottom of the sphere collider's
		// default 0.5 radius.
		player.GroundCheck = Child("GroundCheck", go, new Vector3(0, -0.5f, 0)).AddComponent<TriggerHelper>();
		player.RightHand = Child("RightHand", go, new Vector3(0.4f, 0, 0)).transform;
		player.LeftHand = Child("LeftHand", go, new Vector3(-0.4f, 0, 0)).transform;
		player.Display = Child("Display", go, Vector3.zero).AddComponent<SpriteRenderer>().transform;
		player.Items = new[] { SwordPrefab(), GrapplePrefab() };
		return Activate(player);
	}

	// Prefabs stay inactive: Instantiate makes the live copies.
	public static GameObject SwordPrefab()
	{
		var go = Object("Sword of Doom", new Vector3(0.3f, 0, 0));
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<SwordOfDoom>();
		return go;
	}

	public static GameObject GrapplePrefab()
	{
		var go = Object("Grapple", Vector3.zero, "Grapple");
		go.AddComponent<SpriteRenderer>().sprite = Sprite("Grapple");
		go.AddComponent<AudioSource>();
		Child("Rope", go, Vector3.zero).AddComponent<MeshFilter>();
		var grapple = go.AddComponent<Grapple>();
		grapple.GrapHeadSpr2 = Sprite("Grapple Head");
		grapple.RopeSpr2 = Sprite("Rope");
		// The head and the rope marker are separate inactive root objects, not children, so
		// cloning the grapple does not clone them.
		grapple.Hlpr = Object("Grapple Head", Vector3.zero, "Untagged", "Grapple");
		grapple.Hlpr.AddComponent<Rigidbody>();
		grapple.Hlpr.AddComponent<SphereCollider>().radius = 0.2f;
		grapple.Hlpr.AddComponent<GrappleHead>();
		grapple.Marker = Object("Rope Marker", Vector3.zero, "Untagged", "Grapple");
		grapple.Marker.AddComponent<Rigidbody>();
		grapple.Marker.AddComponent<CapsuleCollider>();
		return go;
	}

	// The physics engine's part: a body touches the ground, and its feet feel it.
	public static void StandOn(Component body, Collider ground)
	{
		// The contact point is 0.5 below the body's centre, with an upward normal. The stub
		// detects no contacts, so the caller repeats this on each frame the body stands.
		body.gameObject.SendMessage("OnCollisionStay", new Collision(ground, new ContactPoint(body.transform.position + Vector3.down * 0.5f, Vector3.up)));
	}
}
