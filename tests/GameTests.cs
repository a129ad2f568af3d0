using UnityEngine;
using Xunit;

public class GameTests : World
{
	[Fact]
	public void MainMenuStartsAndQuitsAndIgnoresAClickBesideTheButtons()
	{
		Engine.Boot(0);
		Engine.Step();
		Assert.Contains(Engine.Drawn, l => l.StartsWith("Texture") && l.EndsWith("Menu Background"));
		Click(100, 315);
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(Engine.QuitRequested);
		Click(400, 385);
		Assert.True(Engine.QuitRequested);
		Click(400, 315);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
	}

	[Fact]
	public void ClockGoesBackOnDeathKeepsTimeAfterCheckpointAndDoorAddsLevelTimeOnce()
	{
		StartLevelOne();
		Seconds(1);
		Assert.Equal(1.0f, Clock(), 1);
		var gc = GameController.Get();
		gc.Died();
		Engine.Step();
		Assert.Equal(0.0f, Clock(), 1);
		Assert.Equal(1, gc.deathCount);
		Seconds(1);
		gc.Checkpoint(Vector3.zero);
		gc.Died();
		Engine.Step();
		Assert.Equal(1.0f, Clock(), 1);
		Seconds(1);
		Enter(GameObject.Find("Door").transform, GameObject.FindGameObjectWithTag("Player").transform);
		Engine.Step(2);
		Assert.Equal(2, Application.loadedLevel);
		Assert.InRange(gc.timeSpent, 1.95f, 2.1f);
		Seconds(1);
		Assert.InRange(Clock(), 2.9f, 3.15f);
	}

	[Fact]
	public void DelayedCallsRunOnceAfterTheirDelayInGameTime()
	{
		int runs = 0;
		Time.timeScale = 0.5f;
		DelayedDelegates.Add(0.1f, () => runs++);
		Engine.Step(9);
		Assert.Equal(0, runs);
		Engine.Step(2);
		Assert.Equal(1, runs);
		Engine.Step(50);
		Assert.Equal(1, runs);
	}
}
