using UnityEngine;
using Xunit;

public class LevelTests : World
{
	[Fact]
	public void TutorialPicturesShowUntilEscapeAndASecondSpikesTriggerRemovesTheFirst()
	{
		var player = Body("Player", Vector3.zero, "Player", "Player");
		var cloud = Levels.Trigger<CloudTrigger>("Cloud", Vector3.zero);
		cloud.tutorial = Levels.Texture("Cloud Tutorial");
		var first = Levels.Trigger<SpikesTrigger>("Spikes 1", Vector3.zero);
		first.tutorial = Levels.Texture("Spikes Tutorial 1");
		var second = Levels.Trigger<SpikesTrigger>("Spikes 2", Vector3.zero);
		second.tutorial = Levels.Texture("Spikes Tutorial 2");
		Enter(cloud, player);
		Engine.Step(3);
		Assert.Contains(Engine.Drawn, l => l.EndsWith("Cloud Tutorial"));
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Assert.False(cloud);
		Input.SetKey(KeyCode.Escape, false);
		Enter(first, player);
		Engine.Step();
		Assert.Contains(Engine.Drawn, l => l.EndsWith("Spikes Tutorial 1"));
		Enter(second, player);
		Engine.Step(2);
		Assert.False(first);
		Assert.Equal(new[] { "Texture (0, 0, 800, 600) Spikes Tutorial 2" }, Engine.Drawn.ToArray());
	}

	[Fact]
	public void ThePlayerThroughADoorLoadsTheNextLevelAndLoadLevel3LoadsLevel3()
	{
		StartLevelOne();
		var ground = GameObject.Find("Ground").transform;
		Enter(GameObject.Find("Door").transform, ground);
		Engine.Step();
		Assert.Equal(1, Application.loadedLevel);
		Enter(GameObject.Find("Door").transform, FindPlayer());
		Engine.Step();
		Assert.Equal(2, Application.loadedLevel);
		Engine.RegisterLevel(3, () => { });
		var exit = Levels.Trigger<loadlevel3>("Exit", Vector3.zero);
		Enter(exit, GameObject.Find("Ground").transform);
		Engine.Step();
		Assert.Equal(2, Application.loadedLevel);
		Enter(exit, FindPlayer());
		Engine.Step();
		Assert.Equal(3, Application.loadedLevel);
	}

	[Fact]
	public void TheEndShowsTheScoreForTheTimeSpent()
	{
		StartLevelOne();
		Seconds(1.5f);
		Enter(GameObject.Find("Door").transform, FindPlayer());
		Engine.Step(2);
		Enter(GameObject.Find("End").transform, FindPlayer());
		Engine.Step();
		var score = (int)(10000000f * (300f / GameController.Get().timeSpent));
		var box = Engine.Drawn.Find(l => l.StartsWith("Box"));
		Assert.Contains("Congratulations, you have beaten the game! / Your score is: / " + score + " /", box);
		Assert.InRange(score, 1.9e9, 2.1e9);
	}

	[Fact]
	public void AButtonPressedByABodyWorksItsActionOnceAndReleases()
	{
		var button = Levels.Object("Button", Vector3.zero);
		button.AddComponent<SpriteRenderer>().sprite = Levels.Sprite("Up");
		var el = Levels.Activate(button.AddComponent<ElButton>());
		el.PressedSpr = Levels.Sprite("Down");
		var lift = Levels.Activate(Levels.Object("Lift", Vector3.right * 10).AddComponent<MoveUp>());
		var sink = Levels.Activate(Levels.Object("Sink", Vector3.right * 20).AddComponent<MoveDown>());
		var spring = Levels.Object("Spring", Vector3.right * 30).AddComponent<Spring>();
		spring.gameObject.AddComponent<SpriteRenderer>().sprite = Levels.Sprite("Spring");
		spring.SprungSpr = Levels.Sprite("Sprung");
		spring.Automatic = false;
		Levels.Activate(spring);
		var crate = Body("Crate", Vector3.right * 50, "Untagged", "Interactable");
		var rider = Body("Rider", Vector3.zero, "Untagged", "Enemy");
		foreach (Receiver action in new Receiver[] { lift, sink, spring })
		{
			el.Action = action;
			rider.transform.position = spring.transform.position;
			rider.rigidbody.velocity = Vector3.right * 5;
			Engine.Step();
			Assert.Equal("Up", ((SpriteRenderer)button.renderer).sprite.name);
			crate.transform.position = Vector3.zero;
			Seconds(0.5f);
			Assert.Equal("Down", ((SpriteRenderer)button.renderer).sprite.name);
			crate.transform.position = Vector3.right * 50;
			Engine.Step();
		}
		Assert.Equal(1.1f, lift.transform.position.y, 1);
		Assert.Equal(-1.1f, sink.transform.position.y, 1);
		Assert.Equal(2, rider.rigidbody.velocity.x, 1);
		Assert.Equal(24, rider.rigidbody.velocity.y, 1);
		Assert.Equal("Sprung", ((SpriteRenderer)spring.renderer).sprite.name);
		Seconds(0.6f);
		Assert.Equal("Spring", ((SpriteRenderer)spring.renderer).sprite.name);
	}

	[Fact]
	public void AnAutomaticSpringThrowsThePlayerUpAFifthOfASecondLater()
	{
		var spring = Levels.Object("Spring", Vector3.zero).AddComponent<Spring>();
		spring.gameObject.AddComponent<SpriteRenderer>().sprite = Levels.Sprite("Spring");
		Levels.Activate(spring);
		var player = Body("Player", Vector3.zero, "Player", "Player");
		Engine.Step(5);
		Assert.Equal(0, player.rigidbody.velocity.y);
		Seconds(0.2f);
		Assert.Equal(24, player.rigidbody.velocity.y, 1);
	}

	[Fact]
	public void PortalsAreReadyAfterAWhileAndSendABodyAcrossReleasingTheGrappleThenRest()
	{
		var player = StartLevelOne();
		var one = Levels.Trigger<Portal>("Portal One", Vector3.right * 3);
		one.gameObject.tag = "PortalOne";
		var two = Levels.Trigger<Portal>("Portal Two", Vector3.right * 20);
		two.gameObject.tag = "PortalTwo";
		two.transform.rotation = Quaternion.Euler(0, 90, 0);
		Seconds(1);
		Enter(one, player);
		Engine.Step();
		Assert.InRange(player.transform.position.x, -1, 1);
		Seconds(2.5f);
		Input.mousePosition = new Vector3(800, 300, 0);
		Input.SetButton("Fire2", true);
		Engine.Step();
		Assert.False(player.Hands[1].Free);
		float vx = player.Body.velocity.x;
		Enter(one, player);
		Assert.Equal(two.transform.position, player.transform.position);
		Assert.Equal(0.02f, player.Body.velocity.x - vx, 3);
		Engine.Step();
		Assert.True(player.Hands[1].Free);
		Enter(one, player);
		Enter(two, player);
		Assert.Equal(two.transform.position, player.transform.position);
		Seconds(5);
		Enter(two, player);
		Assert.Equal(one.transform.position, player.transform.position);
		Enter(one, player);
		Assert.Equal(one.transform.position, player.transform.position);
	}

	[Fact]
	public void EachRightMouseButtonPressInASwitchTogglesWhichSwitchIsShown()
	{
		var sw = Levels.Trigger<switches>("Switch", Vector3.zero);
		sw.rightSwitch = Levels.Backdrop("Right", Vector3.zero).gameObject;
		sw.leftSwitch = Levels.Backdrop("Left", Vector3.zero).gameObject;
		sw.rightSwitch.SetActive(false);
		var player = Body("Player", Vector3.zero, "Player", "Player");
		sw.gameObject.SendMessage("OnTriggerStay", player);
		Assert.True(sw.leftSwitch.activeSelf);
		Input.SetKey(KeyCode.Mouse1, true);
		sw.gameObject.SendMessage("OnTriggerStay", player);
		Engine.Step();
		sw.gameObject.SendMessage("OnTriggerStay", player);
		Assert.True(sw.rightSwitch.activeSelf);
		Assert.False(sw.leftSwitch.activeSelf);
		Input.SetKey(KeyCode.Mouse1, false);
		Engine.Step();
		Input.SetKey(KeyCode.Mouse1, true);
		sw.gameObject.SendMessage("OnTriggerStay", player);
		Assert.False(sw.rightSwitch.activeSelf);
		Assert.True(sw.leftSwitch.activeSelf);
	}

	[Fact]
	public void TheCameraDriftsTowardTheMousesSideOfThePlayer()
	{
		StartLevelOne();
		var cam = Camera.main;
		Input.mousePosition = new Vector3(800, 300, 0);
		Engine.Step(30);
		Assert.True(cam.transform.localPosition.x > 0.5f);
		Input.mousePosition = new Vector3(0, 300, 0);
		Engine.Step(60);
		Assert.True(cam.transform.localPosition.x < -0.5f);
		Assert.Equal(-10, cam.transform.localPosition.z);
	}

	[Fact]
	public void CorruptionShimmersSpinnerSpinsAndRopeMeshBuildsItsStrip()
	{
		var corruption = Levels.Object("Corruption", Vector3.zero).AddComponent<SpriteRenderer>();
		corruption.gameObject.AddComponent<Corruption>();
		var spinner = Levels.Object("Spinner", Vector3.zero).AddComponent<Spinner>();
		var rope = Levels.Object("Rope", Vector3.zero).AddComponent<MeshFilter>();
		rope.gameObject.AddComponent<RopeMesh>();
		foreach (var c in new Component[] { corruption, spinner, rope }) { c.gameObject.SetActive(true); }
		Engine.Step();
		var first = corruption.color;
		var turn = spinner.transform.localEulerAngles.z;
		Engine.Step(10);
		Assert.NotEqual(first.a, corruption.color.a);
		Assert.InRange(corruption.color.b, 0.5f, 1);
		Assert.NotEqual(turn, spinner.transform.localEulerAngles.z);
		Assert.Equal(new[] { 0, 2, 1, 2, 3, 1, 2, 4, 3, 4, 5, 3 }, rope.mesh.triangles);
		Assert.Equal(new Vector3(3, 2, 0), rope.mesh.vertices[5]);
		Assert.Equal(new Vector2(1, 2), (Vector2)rope.mesh.uv[5]);
	}

	[Fact]
	public void TheFirstPersistenceLivesThroughLevelLoadsAndASecondIsDestroyed()
	{
		Engine.Boot(0);
		var first = Levels.Activate(Levels.Object("Keeper", Vector3.zero).AddComponent<Persistence>());
		var second = Levels.Activate(Levels.Object("Keeper 2", Vector3.zero).AddComponent<Persistence>());
		Engine.Step();
		Assert.False(second);
		Application.LoadLevel(1);
		Engine.Step();
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(first);
		Assert.Equal(first, Persistence.Singleton);
	}
}
