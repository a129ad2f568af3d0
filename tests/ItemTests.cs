using UnityEngine;
using Xunit;

public class ItemTests : World
{
	[Fact]
	public void TheSwordSwingsWithALiveBladeThatKillsEnemiesButNotTriggers()
	{
		var player = StartLevelOne();
		Seconds(0.3f);
		var sword = player.RightHand.GetChild(0).GetComponent<SwordOfDoom>();
		var koomba = Koomba(new Vector3(-5, 0, 0));
		var bat = Body("Bat", Vector3.zero, "Enemy", "Enemy");
		bat.gameObject.AddComponent<EnemyCmmn>();
		var cloud = Body("Cloud", Vector3.zero, "Enemy", "Enemy");
		cloud.gameObject.AddComponent<EnemyCmmn>();
		cloud.isTrigger = true;
		Input.SetButton("Fire1", true);
		Engine.Step();
		Assert.True(player.Anim.GetBool("Swing0"));
		Assert.False(sword.collider.enabled);
		Seconds(0.15f);
		Assert.True(sword.collider.enabled);
		Assert.False(player.Hands[0].Free);
		Enter(sword, cloud);
		Enter(sword, koomba);
		Enter(sword, bat);
		Engine.Step();
		Assert.True(cloud);
		Assert.False(bat);
		Assert.True(koomba.IsDead);
		Assert.True(koomba.GetComponent<Animator>().GetBool("Dead"));
		Assert.Equal(20, InsanityMeter.Get().Insanity);
		Seconds(0.3f);
		Assert.False(sword.collider.enabled);
		Seconds(0.15f);
		Assert.True(player.Hands[0].Free);
	}

	[Fact]
	public void TheGrappleCastsJointsARopeToTheHitBodyAndRetracts()
	{
		var player = StartLevelOne();
		Seconds(0.3f);
		var grapple = player.LeftHand.GetChild(0).GetComponent<Grapple>();
		Input.mousePosition = new Vector3(800, 300, 0);
		Input.SetButton("Fire2", true);
		Engine.Step();
		var head = GameObject.Find("Grapple Head(Clone)");
		Assert.True(grapple.audio.isPlaying);
		Assert.False(grapple.renderer.enabled);
		Assert.True(head.rigidbody.velocity.x > 20);
		var wall = Levels.Object("Wall", grapple.transform.position + Vector3.right * 5);
		wall.AddComponent<Rigidbody>().useGravity = false;
		wall.AddComponent<BoxCollider>();
		wall.SetActive(true);
		var hit = grapple.transform.position + Vector3.right * 4.5f;
		head.SendMessage("OnCollisionEnter", new Collision(wall.collider, new ContactPoint(hit, -Vector3.right)));
		Engine.Step();
		Assert.False(head);
		var markers = Physics.OverlapSphere(hit, 20, 1 << LayerMask.NameToLayer("Grapple"));
		Assert.Equal(5, markers.Length);
		Assert.Contains(markers, m => m.GetComponent<ConfigurableJoint>().connectedBody == wall.rigidbody);
		var mesh = grapple.GetComponentInChildren<MeshFilter>().mesh;
		Assert.Equal((2 + 2 * 5 - 1) * 2 + 6, mesh.vertices.Length);
		var before = mesh.vertices[0];
		wall.transform.position += Vector3.up * 2;
		Engine.Step();
		Assert.NotEqual(before, mesh.vertices[0]);
		Input.SetButton("Fire2", false);
		Engine.Step();
		Assert.Equal(player.LeftHand, grapple.transform.parent);
		Assert.True(grapple.renderer.enabled && player.Hands[1].Free);
		Assert.Empty(Physics.OverlapSphere(hit, 20, 1 << LayerMask.NameToLayer("Grapple")));
		Input.SetButton("Fire2", true);
		Engine.Step();
		Assert.False(player.Hands[1].Free);
		Seconds(0.6f);
		Assert.True(player.Hands[1].Free);
		Assert.Equal(player.LeftHand, grapple.transform.parent);
	}

	[Fact]
	public void CandyLowersInsanityWhichStaysInRangeFadesInObjectsAndFlickersTheBadBackground()
	{
		var ghost = Levels.Backdrop("Ghost", Vector3.zero, "InsanityObject");
		var meter = Levels.InsanityMeter();
		Assert.Equal(0, ghost.material.color.a);
		meter.Insanity = 150;
		Assert.Equal(100, meter.Insanity);
		Assert.Equal(1, ghost.material.color.a);
		meter.Insanity = -5;
		Assert.Equal(0, meter.Insanity);
		var candy = Levels.Trigger<Candy>("Candy", Vector3.zero);
		candy.recoveryAmount = 30;
		meter.Insanity = 50;
		Enter(candy, Body("Player", Vector3.zero, "Player", "Player"));
		Engine.Step();
		Assert.Equal(20, meter.Insanity);
		Assert.False(candy);
		var flicker = new float[3];
		for (int level = 0; level < 3; level++)
		{
			meter.Insanity = level * 50;
			for (int i = 0; i < 250; i++)
			{
				Engine.Step();
				if (meter.badBackground.activeSelf) { flicker[level] += meter.badBackground.GetComponent<SpriteRenderer>().color.a; }
			}
		}
		Assert.Equal(0, flicker[0]);
		Assert.True(flicker[2] > flicker[1] * 1.5f && flicker[1] > 0);
	}
}
