using UnityEngine;
using Xunit;

public class EnemyTests : World
{
	static GameObject Explosion()
	{
		var go = Levels.Object("Explosion", Vector3.zero);
		go.AddComponent<ParticleSystem>().duration = 0.3f;
		go.AddComponent<Splosion>();
		return go;
	}

	static GameObject Bomb(float timer)
	{
		var go = Levels.Object("Bomb", Vector3.zero);
		go.AddComponent<SpriteRenderer>().sprite = Levels.Sprite("Bomb");
		go.AddComponent<SphereCollider>();
		var bomb = go.AddComponent<Bomb>();
		bomb.explosionRadius = 2;
		bomb.expSprite = Levels.Sprite("Boom");
		bomb.timer = timer;
		bomb.Splosion = Explosion();
		return go;
	}

	// A player that stays where it is put while enemies act on it.
	static Player StillPlayer()
	{
		var player = StartLevelOne();
		Seconds(0.3f);
		player.enabled = false;
		player.Body.useGravity = false;
		player.Body.velocity = Vector3.zero;
		return player;
	}

	[Fact]
	public void KoombaWalksTurnsAtMarkersAndWhenStuckAndDiesByDieMF()
	{
		var koomba = Koomba(Vector3.zero);
		var ground = Levels.Ground();
		var marker = Levels.Trigger<MarkerHlpr>("Edge", Vector3.zero);
		marker.gameObject.tag = "EdgeMarker";
		Enter(koomba.GroundCheck, ground);
		for (int i = 0; i < 50; i++) { Levels.StandOn(koomba, ground); Engine.Step(); }
		Assert.True(koomba.rigidbody.velocity.x < -1);
		Assert.True(koomba.GetComponent<Animator>().GetBool("Step"));
		Enter(marker, koomba);
		Assert.Equal(-1, koomba.transform.forward.z, 3);
		Enter(marker, koomba);
		Assert.Equal(-1, koomba.transform.forward.z, 3);
		for (int i = 0; i < 75; i++)
		{
			Assert.True(i >= 45 || koomba.transform.forward.z < 0);
			Levels.StandOn(koomba, ground);
			koomba.rigidbody.velocity = Vector3.zero;
			Engine.Step();
		}
		Assert.Equal(1, koomba.transform.forward.z, 3);
		koomba.dieMF(koomba.transform.position + Vector3.right);
		Assert.True(koomba.rigidbody.velocity.x < -1);
		Assert.True(koomba.GetComponent<Animator>().GetBool("Dead"));
		Assert.False(koomba.GetComponent<LobProjectile>().enabled);
		Seconds(0.6f);
		Enter(marker, koomba);
		Assert.Equal(1, koomba.transform.forward.z, 3);
		Seconds(0.8f);
		Assert.True(koomba);
		Seconds(0.2f);
		Assert.False(koomba);
	}

	[Fact]
	public void ALobberThrowsAtAPlayerBehindItWithinTenUnitsThenCoolsDown()
	{
		var rock = Levels.Object("Rock", Vector3.zero, "Enemy");
		rock.AddComponent<Rigidbody>();
		rock.AddComponent<SphereCollider>();
		var lobber = Levels.Object("Lobber", Vector3.zero).AddComponent<LobProjectile>();
		lobber.gameObject.AddComponent<BoxCollider>();
		lobber.projectile = rock;
		lobber.angle = 45;
		lobber.cooldown = 1;
		Levels.Activate(lobber);
		var player = Body("Player", new Vector3(6, 0, 0), "Player", "Player");
		Engine.Step();
		player.transform.position = new Vector3(-11, 0, 0);
		Engine.Step();
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
		player.transform.position = new Vector3(-6, 0, 0);
		Engine.Step();
		var thrown = GameObject.FindGameObjectWithTag("Enemy");
		var v = thrown.rigidbody.velocity;
		Assert.Equal(5.5f, v.sqrMagnitude * Mathf.Sin(Mathf.PI / 2) / 9.81f, 2);
		Assert.Equal(-v.x, v.y, 3);
		Assert.True(v.x < 0);
		Assert.True(Physics.GetIgnoreCollision(thrown.collider, lobber.collider));
		Seconds(0.3f);
		Assert.False(Physics.GetIgnoreCollision(thrown.collider, lobber.collider));
		Seconds(0.6f);
		Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
		Seconds(0.2f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
		Seconds(4);
		Assert.False(thrown);
	}

	[Fact]
	public void AFlyWandersNearItsStartThenChasesThePlayerAndBombsWithACooldown()
	{
		var fly = Levels.Object("Fly", new Vector3(0, 5, 0), "Enemy", "Enemy");
		fly.AddComponent<Rigidbody>().useGravity = false;
		fly.AddComponent<BoxCollider>();
		var script = fly.AddComponent<Fly>();
		script.detectionRadius = 6;
		script.speed = 10;
		script.bomb = Bomb(10);
		script.cooldown = 2;
		script.maxTetherDistance = 3;
		fly.SetActive(true);
		Seconds(3);
		Assert.InRange(Vector3.Distance(fly.transform.position, new Vector3(0, 5, 0)), 0, 4);
		Assert.Equal(6, ((SphereCollider)Physics.OverlapSphere(fly.transform.position, 0)[1]).radius);
		var player = Body("Player", fly.transform.position + new Vector3(4, -5, 0), "Player", "Player");
		fly.rigidbody.velocity = Vector3.zero;
		Enter(fly.transform, player);
		Seconds(0.5f);
		Assert.True(fly.rigidbody.velocity.x > 0);
		player.transform.position = fly.transform.position + Vector3.down * 3;
		fly.rigidbody.velocity = Vector3.zero;
		Engine.Step();
		var bomb = GameObject.Find("Bomb(Clone)");
		Assert.True(Physics.GetIgnoreCollision(bomb.collider, fly.collider));
		Seconds(0.3f);
		Assert.False(Physics.GetIgnoreCollision(bomb.collider, fly.collider));
		Object.Destroy(bomb);
		player.transform.position = fly.transform.position + Vector3.down * 3;
		Seconds(1);
		Assert.Null(GameObject.Find("Bomb(Clone)"));
		player.transform.position = fly.transform.position + Vector3.down * 3;
		Seconds(1);
		Assert.NotNull(GameObject.Find("Bomb(Clone)"));
	}

	[Fact]
	public void ABombExplodesAndKillsAPlayerWithinItsRadiusOnly()
	{
		var player = StillPlayer();
		var prefab = Bomb(1);
		var near = (GameObject)Object.Instantiate(prefab, player.transform.position + Vector3.right * 1.5f, Quaternion.identity);
		var far = (GameObject)Object.Instantiate(prefab, player.transform.position - Vector3.right * 3, Quaternion.identity);
		Seconds(1.05f);
		Assert.Equal("Boom", ((SpriteRenderer)near.renderer).sprite.name);
		var explosion = GameObject.Find("Explosion(Clone)");
		Assert.True(explosion);
		Assert.Equal(0, GameController.Get().deathCount);
		Seconds(0.1f);
		Assert.False(near);
		Assert.False(far);
		Assert.Equal(1, GameController.Get().deathCount);
		Seconds(0.2f);
		Assert.False(explosion);
	}

	[Fact]
	public void ACactusGoesOffOneTimeInFiveAndKillsWithinRadiusTimesScale()
	{
		var player = StillPlayer();
		var near = player.transform.position + Vector3.right * 1.5f;
		var explosion = Explosion();
		System.Func<CactusOfDoom> cactus = () => {
			var go = Levels.Object("Cactus", near);
			go.transform.localScale = Vector3.one * 2;
			go.AddComponent<SphereCollider>().radius = 1;
			go.AddComponent<Animator>();
			var c = go.AddComponent<CactusOfDoom>();
			c.Splosion = explosion;
			return Levels.Activate(c);
		};
		int splode = 0;
		for (int i = 0; i < 100; i++)
		{
			var c = cactus();
			Enter(c, player);
			if (c.GetComponent<Animator>().GetBool("Splode")) { splode++; }
		}
		Assert.InRange(splode, 10, 30);
		player.transform.position += Vector3.right * 10;
		Seconds(1.6f);
		Assert.Equal(0, GameController.Get().deathCount);
		Assert.Equal(100 - splode, System.Array.FindAll(Physics.OverlapSphere(near, 1), c => c.GetComponent<CactusOfDoom>()).Length);
		player.transform.position = near - Vector3.right * 1.5f;
		var last = cactus();
		while (!last.GetComponent<Animator>().GetBool("Splode")) { Enter(last, player); }
		Seconds(1.4f);
		Assert.Equal(0, GameController.Get().deathCount);
		Seconds(0.15f);
		Assert.Equal(1, GameController.Get().deathCount);
		Assert.False(last);
	}
}
