/*
 * Starting play with the coins.json settings must load level 1, set GameConfig's card count, lifes
 * and score multiplier, and leave Engine.Errors empty.
 */
using SimpleJSON;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void CoinsSettingsReachGameConfigAndLoadTheScenario()
	{
		Play.Start(Play.Settings("coins.json"));

		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(3, GameConfig.Instance.numberOfCards);
		Assert.Equal(2, GameConfig.Instance.lifes);
		Assert.Equal(0.1f, GameConfig.Instance.scoreMultiplier);
		Assert.Empty(Engine.Errors);
	}
}
