using UnityEngine;
using Xunit;

public class PlayerTests : World
{
	[Fact]
	public void CheckpointSetsTheRespawnPointWhereThePlayerStartsAfterADeath()
	{
		var player = StartLevelOne();
		var go = Levels.Object("Checkpoint", new Vector3(5, 0, 0));
		go.AddComponent<BoxCollider>().center = Vector3.up;
		var anim = go.AddComponent<Animator>();
		var checkpoint = Levels.Activate(go.AddComponent<CheckPoint>());
		Enter(checkpoint, GameObject.Find("Ground").transform);
		Assert.False(anim.GetBool("Fly"));
		Assert.Equal(Vector3.zero, GameController.Get().respawnPos);
		Enter(checkpoint, player);
		Assert.True(anim.GetBool("Fly"));
		Seconds(0.3f);
		player.die(Vector3.zero);
		Seconds(0.5f);
		Engine.Step();
		Assert.InRange(Vector3.Distance(FindPlayer().transform.position, new Vector3(5, 1, 0)), 0, 0.05f);
	}

	[Fact]
	public void HorizontalDrivesTheFeetCrouchSlowsAndTheDisplayFacesTheMouse()
	{
		var player = StartLevelOne();
		var ground = GameObject.Find("Ground").collider;
		Enter(player.GroundCheck, ground);
		Input.mousePosition = new Vector3(800, 300, 0);
		Input.SetAxis("Horizontal", 1);
		for (int i = 0; i < 50; i++) { Levels.StandOn(player, ground); Engine.Step(); }
		Assert.InRange(player.Body.velocity.x, 7, 10);
		Assert.True(player.Anim.GetFloat("Walk") > 0);
		Input.SetButton("Crouch", true);
		for (int i = 0; i < 50; i++) { Levels.StandOn(player, ground); Engine.Step(); }
		Assert.InRange(player.Body.velocity.x, 3, 6);
		Assert.True(player.Anim.GetBool("Crouch"));
		Assert.Equal(0, player.Display.localEulerAngles.y, 1);
		Input.mousePosition = new Vector3(0, 300, 0);
		Engine.Step(2);
		Assert.Equal(180, player.Display.localEulerAngles.y, 1);
		player.Body.velocity = Vector3.right * 3;
		Input.SetAxis("Horizontal", -1);
		Engine.Step();
		float braking = 3 - player.Body.velocity.x;
		player.Body.velocity = Vector3.right * -3;
		Input.SetAxis("Horizontal", 1);
		Engine.Step();
		Assert.Equal(braking, player.Body.velocity.x + 3, 3);
		ground.material.dynamicFriction = 0;
		Levels.StandOn(player, ground);
		Engine.Step();
		Assert.False(float.IsNaN(player.Body.velocity.x));
	}

	[Fact]
	public void JumpWorksOnTheGroundOnlyOnceARepeatTimeAndHoldingAddsLift()
	{
		var player = StartLevelOne();
		var ground = GameObject.Find("Ground").collider;
		Enter(player.GroundCheck, ground);
		Input.SetButton("Jump", true);
		Engine.Step();
		Assert.True(player.Body.velocity.y < 0);
		for (int i = 0; i < 30; i++) { Levels.StandOn(player, ground); Engine.Step(); Input.SetButton("Jump", false); }
		Input.SetButton("Jump", true);
		Levels.StandOn(player, ground);
		Engine.Step();
		Levels.StandOn(player, ground);
		Engine.Step();
		float v0 = player.Body.velocity.y;
		Assert.True(v0 > 5);
		Engine.Step(10);
		Assert.True(player.Body.velocity.y > v0 - 4);
		Input.SetButton("Jump", false);
		for (int i = 0; i < 10; i++) { Levels.StandOn(player, ground); Engine.Step(); }
		player.Body.velocity = Vector3.zero;
		Input.SetButton("Jump", true);
		Levels.StandOn(player, ground);
		Engine.Step();
		Levels.StandOn(player, ground);
		Engine.Step();
		Assert.True(player.Body.velocity.y < 1);
	}

	[Fact]
	public void ALivingEnemyKillsDropsTheSwordAndReloadsButADeadKoombaOrTheFlyDoNot()
	{
		var player = StartLevelOne();
		Seconds(0.3f);
		var dead = Koomba(new Vector3(-5, 0, 0));
		dead.IsDead = true;
		Touch(player, dead.collider, Vector3.right);
		var fly = Levels.Object("Fly", -Vector3.right, "Enemy", "Enemy");
		Touch(player, fly.AddComponent<BoxCollider>(), Vector3.right);
		Assert.Equal(0, GameController.Get().deathCount);
		var enemy = Levels.Object("Enemy", Vector3.right, "Enemy", "Enemy");
		Touch(player, enemy.AddComponent<BoxCollider>(), -Vector3.right);
		Assert.Equal(1, GameController.Get().deathCount);
		Assert.True(player.Anim.GetBool("Dead"));
		Assert.Equal(0.2f, Time.timeScale);
		var sword = GameObject.Find("Sword of Doom(Clone)");
		Assert.Null(sword.transform.parent);
		Assert.Equal(LayerMask.NameToLayer("Interactable"), sword.layer);
		Assert.False(sword.collider.isTrigger);
		Assert.NotNull(sword.rigidbody);
		Seconds(0.45f);
		Assert.True(player);
		Seconds(0.1f);
		Assert.False(player);
		Assert.NotNull(FindPlayer());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void HazardsKillThePlayerAndLeaveOthersAlone()
	{
		var player = StartLevelOne();
		Seconds(0.3f);
		var hazards = new Component[] { GameObject.Find("Spikes").transform, Levels.Trigger<DeathTrigger>("Pit", Vector3.down), Levels.Trigger<DeathTrigger2>("Pit 2", Vector3.down) };
		for (int i = 0; i < hazards.Length; i++)
		{
			Enter(hazards[i], GameObject.Find("Ground").transform);
			Assert.Equal(i, GameController.Get().deathCount);
			player.Body.velocity = new Vector3(0, -20, 0);
			Enter(hazards[i], player);
			Assert.Equal(i + 1, GameController.Get().deathCount);
			Assert.True(i == 0 || player.Body.velocity.y > -20);
		}
	}

	[Fact]
	public void SAndSpaceDropThroughAPlatformAndAPlatformTriggerLetsARisingPlayerPass()
	{
		var player = StartLevelOne();
		var platform = Levels.Object("Platform", Vector3.down, "Platform");
		var box = platform.AddComponent<BoxCollider>();
		var top = Levels.Child("Top", platform, Vector3.zero);
		top.AddComponent<BoxCollider>().isTrigger = true;
		top.AddComponent<Platform>();
		platform.SetActive(true);
		Touch(player, box, Vector3.up);
		Input.SetKey(KeyCode.S, true);
		Input.SetKey(KeyCode.Space, true);
		Engine.Step();
		Assert.True(Physics.GetIgnoreCollision(player.collider, box));
		Seconds(0.3f);
		Assert.False(Physics.GetIgnoreCollision(player.collider, box));
		player.Body.velocity = Vector3.down;
		Enter(top.transform, player);
		Assert.False(Physics.GetIgnoreCollision(player.collider, box));
		player.Body.velocity = Vector3.up;
		Enter(top.transform, player);
		Assert.True(Physics.GetIgnoreCollision(player.collider, box));
		top.SendMessage("OnTriggerExit", player.collider);
		Assert.False(Physics.GetIgnoreCollision(player.collider, box));
	}

	static Patrol Patrol(Vector3 position, Vector3 point2, StartingLocation start, bool smooth)
	{
		var go = Levels.Object("Patrol", position);
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
		var patrol = go.AddComponent<Patrol>();
		patrol.speed = 2;
		patrol.point1 = -point2;
		patrol.point2 = point2;
		patrol.startLocation = start;
		patrol.Smooth = smooth;
		patrol.UseAntiBouncehack = true;
		return Levels.Activate(patrol);
	}

	[Fact]
	public void PatrolsStartWhereSetMoveBetweenTheirPointsAndTurn()
	{
		var left = Patrol(Vector3.zero, Vector3.right * 2, StartingLocation.Left, false);
		var smooth = Patrol(Vector3.up * 5, Vector3.right * 2, StartingLocation.Center, true);
		var right = Patrol(Vector3.up * 10, Vector3.right * 2, StartingLocation.Right, false);
		Assert.Equal(-2, left.transform.position.x);
		Assert.Equal(0, smooth.transform.position.x, 3);
		Assert.Equal(2, right.transform.position.x);
		Seconds(1);
		Assert.Equal(0, left.transform.position.x, 0);
		Assert.InRange(smooth.transform.position.x, 0.5f, 2);
		Assert.Equal(0, right.transform.position.x, 0);
		Seconds(1.5f);
		Assert.InRange(left.transform.position.x, 0, 1.5f);
		Assert.InRange(right.transform.position.x, -1.5f, 0);
		Assert.InRange(smooth.transform.position.x, -2, 0);
		var fast = Patrol(Vector3.up * 15, Vector3.right * 2, StartingLocation.Left, false);
		fast.speed = 45;
		Seconds(1);
		Assert.InRange(fast.transform.position.x, -4, 4);
	}

	[Fact]
	public void APlayerOnARisingPatrolRidesOnItsTop()
	{
		var player = StartLevelOne();
		var lift = Patrol(Vector3.up * 2, Vector3.up * 2, StartingLocation.Left, false);
		player.transform.position = new Vector3(0, 1, 0);
		Enter(player.GroundCheck, lift.collider);
		for (int i = 0; i < 50; i++) { Levels.StandOn(player, lift.collider); Engine.Step(); }
		Assert.True(lift.transform.position.y > 1.5f);
		Assert.Equal(lift.transform, player.transform.parent);
		Assert.InRange(player.transform.position.y - lift.transform.position.y, 0.9f, 1.02f);
	}

	[Fact]
	public void ItemsComeIntoTheHandsAQuarterSecondAfterWakingAndFireWorksThem()
	{
		var player = StartLevelOne();
		Engine.Step(5);
		Assert.Null(player.RightHand.GetComponentInChildren<SwordOfDoom>());
		Seconds(0.25f);
		Assert.NotNull(player.RightHand.GetChild(0).GetComponent<SwordOfDoom>());
		Assert.NotNull(player.LeftHand.GetChild(0).GetComponent<Grapple>());
		Input.SetButton("Fire1", true);
		Engine.Step();
		Assert.True(player.Anim.GetBool("Swing0"));
		var glock = Levels.Object("Doomsday Glock", Vector3.zero);
		glock.AddComponent<DoomsdayGlock>();
		player.Hands[1].equip(player, glock);
		Seconds(0.35f);
		Assert.NotNull(player.LeftHand.GetChild(0).GetComponent<DoomsdayGlock>());
		Input.SetButton("Fire2", true);
		Engine.Step();
		Assert.True(player.Hands[1].Free);
	}
}
