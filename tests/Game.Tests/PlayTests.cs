/*
 * Runs single-player coins and challenge games from the host's settings files. It checks level
 * choice, throwing, scoring, end-of-game messages to the host, lives and the card picture load.
 * Most cases blank the card image URL so that no picture is requested. The last two point it at a
 * local service, or at a free port with nothing listening. Scores are checked against Distance,
 * which repeats the level's distance formula using the wall's position.
 */
using System.Collections.Generic;
using System.Linq;
using com.taltevan.docc.games;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class PlayTests
{
	const string LoadError = "Error de coneccion.\nRevise su coneccion a internet.";

	static JSONNode Settings(string file, string key = null, float value = 0)
	{
		JSONNode s = Play.Settings(file);
		// An empty card image URL keeps these games from requesting the picture.
		s["cardImageURL"] = "";
		// The optional key is written as a float, e.g. scenaryNumber 2 or scoreMultiplier 2.
		if (key != null) s[key].AsFloat = value;
		return s;
	}

	/// <summary>
	/// By default the swipe goes 300 pixels up in 0.25 seconds, and the card that was in hand is
	/// returned.
	/// </summary>
	static GameObject Throw(float dy = 300, float seconds = 0.25f)
	{
		GameObject card = Commands.CurrentCard();
		Commands.Swipe(0, dy, seconds);
		return card;
	}

	// Frames at about real time, for the requests to the service.
	static bool Await(System.Func<bool> done) => Engine.RunUntil(() => { System.Threading.Thread.Sleep(15); return done(); }, 20);
	static bool Shown(string path) => GameObject.Find(path) != null;
	static bool Playing(string sound) => GameObject.Find("Main Camera/SoundSystem/" + sound).audio.isPlaying;
	static string Mesh(string path) => Play.Find<TextMesh>(path).text;
	static int Number(string path) => int.Parse(Play.Text(path));

	// The level's distance score for a card resting at z, scaled.
	static int Distance(float z, float multiplier)
	{
		float wall = GameObject.Find("LevelModel/WallPositionReference").transform.position.z;
		// Computes 3900/(gap+3) - 300, floors it, scales it and floors again; a card 10 units from
		// the wall scores 0, and one 1.5 units away gives floor(566.7) = 566, which at 0.1 floors
		// to 56.
		return Mathf.FloorToInt(Mathf.FloorToInt((1f / (Mathf.Abs(wall - z) + 3) - 1f / 13) * 3900) * multiplier);
	}

	[Theory]
	[InlineData("SetCoinsGameParametersFirstTime", "coins.json", 2)]
	[InlineData("SetChallengeGameParameters", "challenge.json", 5)]
	public void AnUnknownTypeLoadsNothingThenTheInterfaceSettingsLoadTheLevel(string call, string file, int level)
	{
		// An unknown game type loads no level, so level 0 stays loaded until the interface message
		// arrives.
		Play.Start(Settings(file).Also("gameType", "slide_other"));
		Engine.Run(0.5f);
		Assert.Equal(0, Application.loadedLevel);

		JSONNode s = Settings(file, "scenaryNumber", 2);
		s["numberOfCards"].AsInt = 5;
		// The settings reach the game through SendMessage to the interface object under each
		// mode's call name; scenario 2 then loads level 2 for coins and level 5 for challenge.
		AndroidInterface.Instance.gameObject.SendMessage(call, s.ToString());
		Engine.Run(0.1f);

		Assert.Equal(level, Application.loadedLevel);
		Assert.Equal("Cards: 5", Play.Text("Canvas/Cards"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("coins.json", 1)]
	[InlineData("challenge.json", 4)]
	public void ScenarioZeroDrawsEveryLevelOfTheMode(string file, int first)
	{
		HashSet<int> levels = new HashSet<int>();
		for (int seed = 0; seed < 20; seed++)
		{
			// Scenario 0 picks a level at random, so twenty seeds must together hit all three
			// levels of the mode and no other.
			UnityEngine.Random.seed = seed;
			Play.Start(Settings(file, "scenaryNumber", 0));
			levels.Add(Application.loadedLevel);
		}
		Assert.Equal(new[] { first, first + 1, first + 2 }, levels.OrderBy(l => l));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TouchHoldsTheCardAndASwipeThrowsItThenTheNextComesAfterTheDelay()
	{
		Play.Start(Settings("coins.json"));
		GameObject card = Commands.CurrentCard();
		HoldingCardEffect hold = card.GetComponent<HoldingCardEffect>();
		// A touch away from the card does not start the hold effect.
		Commands.Touch(10, 10);
		Assert.False(hold.enabled);

		Vector3 at = Camera.main.WorldToScreenPoint(card.transform.position);
		Quaternion rest = card.transform.rotation;
		Commands.Touch(at.x, at.y);
		Engine.Run(0.3f);
		Assert.True(hold.enabled);
		Assert.NotEqual(rest, card.transform.rotation);

		Throw();
		Assert.False(card.GetComponent<Card>().enabled);
		Assert.True(card.rigidbody.velocity.z > 5);
		Assert.True(Playing("throw_card"));
		// The next card arrives between 1.35 and 1.45 seconds after the throw, and the counter
		// drops only when it does.
		Engine.Run(1.35f);
		Assert.Null(Commands.CurrentCard());
		Assert.Equal("Cards: 3", Play.Text("Canvas/Cards"));
		Engine.Run(0.1f);
		Assert.Equal(Levels.CardStart, Commands.CurrentCard().transform.position);
		Assert.Equal("Cards: 2", Play.Text("Canvas/Cards"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFasterSwipeThrowsFarther()
	{
		Play.Start(Settings("coins.json"));
		GameObject slow = Throw(300, 0.5f);
		Engine.Run(1.5f);
		GameObject fast = Throw(300, 0.1f);
		Engine.Run(2.5f);
		// The swipe covers the same distance in a fifth of the time, and the fast card rests more
		// than 2 units farther.
		Assert.True(fast.transform.position.z > slow.transform.position.z + 2);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AShortOrBackwardSwipeThrowsNothingAndTheCardStaysInHand()
	{
		Play.Start(Settings("coins.json"));
		GameObject card = Commands.CurrentCard();
		// A 3-pixel swipe is too short and a downward one goes the wrong way, so neither throws.
		Throw(3);
		Throw(-200);
		Engine.Run(1.5f);

		Assert.Same(card, Commands.CurrentCard());
		Assert.False(card.rigidbody.useGravity);
		Assert.False(Playing("throw_card"));
		Assert.Equal("Cards: 3", Play.Text("Canvas/Cards"));
		Throw();
		Assert.True(Playing("throw_card"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AutoShootThrowsHigherWhenTiltedPastTheGeneratorsZeroAndFlatAtIt()
	{
		Play.Start(Settings("coins.json", "scenaryNumber", 3));
		Assert.Equal(3, Application.loadedLevel);
		// The reference tilt is taken at z -0.8; a tilt of -0.5 afterwards lifts the throw, and
		// returning to the reference throws flat.
		Engine.SetAcceleration(new Vector3(0, -0.5f, -0.8f));
		Play.Find<MultiplayerCardsGenerator>("CardsGenerator").ResetAccelerometerRefPosition();

		Engine.SetAcceleration(new Vector3(0, -0.5f, -0.5f));
		GameObject high = Throw(300, 0.5f);
		Assert.True(high.rigidbody.velocity.y > 1);
		Engine.Run(1.5f);
		Engine.SetAcceleration(new Vector3(0, -0.5f, -0.8f));
		GameObject flat = Throw(300, 0.5f);
		Assert.Equal(0f, flat.rigidbody.velocity.y);
		Assert.True(flat.rigidbody.velocity.z > 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CoinsGameScoresEachCardThenTheHostsAnswerShowsTheWonPanel()
	{
		Play.Start(Settings("coins.json"));
		GameObject near = Throw();
		Assert.True(Engine.RunUntil(() => Shown("ScoreText(Clone)"), 3));
		// Coins mode scales the distance score by 0.1 and adds a 10 bonus per card to the coin
		// count.
		int first = Distance(near.transform.position.z, 0.1f);
		Assert.Equal(first.ToString(), Mesh("ScoreText(Clone)"));
		Assert.Equal("+10", Mesh("Main Camera/ExtraPoints/Text"));
		Assert.Equal(first + 10, Number("Canvas/Coins"));

		GameObject far = Throw(300, 0.5f);
		Engine.Run(2.6f);
		int second = Distance(far.transform.position.z, 0.1f);
		Assert.Equal(first + 10 + second, Number("Canvas/Coins"));
		Assert.Equal("+10", Mesh("Main Camera/ExtraPoints/Text"));

		Throw();
		// The third card ends the game, and the coin total is both sent in endCoinsGame and stored
		// on the host.
		Assert.True(Engine.RunUntil(() => Play.Sent("endCoinsGame"), 8));
		int coins = Number("Canvas/Coins");
		Assert.Equal(coins, Play.LastSent("endCoinsGame")["score"].AsInt);
		Assert.Equal(coins, SlideUnityActivity.Coins);
		Assert.Equal("Cards: 0", Play.Text("Canvas/Cards"));
		Assert.False(Shown("Canvas/HeightSlider"));
		Assert.Equal(coins.ToString(), Play.Text("Canvas/WonGame/Coins"));
		Assert.Equal("1", Play.Text("Canvas/Lifes"));
		Assert.True(Playing("won_game"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayAgainWithLivesLeftReloadsTheCoinsLevel()
	{
		Play.Start(Settings("coins.json", "scenaryNumber", 2));
		// The Finish button ends the game at once and shows the won panel with no card in hand.
		Commands.Do("click Canvas/Finish");
		Engine.Step();
		Assert.True(Shown("Canvas/WonGame"));
		Assert.Null(Commands.CurrentCard());

		Commands.Do("click Canvas/WonGame/PlayAgain");
		Engine.Run(0.1f);
		// With a life left, Play Again reloads the same level 2, and lives stay at 1.
		Assert.Equal(2, Application.loadedLevel);
		Assert.False(Shown("Canvas/WonGame"));
		Assert.NotNull(Commands.CurrentCard());
		Assert.Equal("1", Play.Text("Canvas/Lifes"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayAgainWithNoLivesShowsTheCountdownAndExitClosesTheGame()
	{
		// Starting with one life, finishing leaves 0, so Play Again goes to level 1 and shows the
		// out-of-lives countdown at 04:59 after one second.
		Play.Start(Settings("coins.json", "numberOfLives", 1));
		Commands.Do("click Canvas/Finish");
		Assert.Equal("0", Play.Text("Canvas/Lifes"));

		Commands.Do("click Canvas/WonGame/PlayAgain");
		Engine.Run(1f);
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(Shown("Canvas/WonGame"));
		Assert.Equal("04:59", Play.Text("Canvas/OutOfLifes/Time"));
		Assert.False(SlideUnityActivity.Closed);
		Commands.Do("click Canvas/OutOfLifes/Exit");
		Assert.True(SlideUnityActivity.Closed);
		Assert.Empty(Engine.Errors);
	}

	static string[] Targets(int seed)
	{
		Play.Start(Settings("challenge.json", "randomSeed", seed));
		// Targets are the objects carrying CardForScore, listed by name in scene order.
		return Engine.Objects.Where(g => g.GetComponent<CardForScore>() != null).Select(g => g.name).ToArray();
	}

	[Fact]
	public void TheSameSeedKeepsTheSame15TargetCards()
	{
		string[] kept = Targets(42);
		Assert.Equal(15, kept.Length);
		Assert.Equal(kept, Targets(42));
		// A different seed must give a different list, by membership or by order.
		Assert.NotEqual(kept, Targets(7));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChallengeScoresTargetsAndDistanceThenTheFirstPlayersPanelShowsIt()
	{
		Play.Start(Settings("challenge.json", "scoreMultiplier", 2));
		// Each target's label shows its score times the multiplier.
		foreach (CardForScore t in Engine.Objects.Select(g => g.GetComponent<CardForScore>()).Where(t => t != null))
			Assert.Equal("+" + 2 * t.score, t.points.text);
		CardForScore target = Play.Find<CardForScore>("CardForScore3");
		// Moving the target onto the card's path lets the default throw hit it.
		target.transform.position = new Vector3(0, 0.02f, 5.75f);

		GameObject card = Throw();
		Assert.True(Engine.RunUntil(() => Play.Text("Canvas/Points") != "0", 2));
		Assert.Equal(2 * target.score, Number("Canvas/Points"));
		Assert.Equal("Move", target.animator.lastState);
		Assert.True(Engine.RunUntil(() => Shown("ScoreText(Clone)"), 3));
		int distance = Distance(card.transform.position.z, 2);
		Assert.Equal(distance.ToString(), Mesh("ScoreText(Clone)"));
		// Challenge mode scales the distance score by the multiplier and adds a 200 bonus.
		Assert.Equal("+200", Mesh("Main Camera/ExtraPoints/Text"));
		Assert.Equal(2 * target.score + distance + 200, Number("Canvas/Points"));

		Throw(300, 0.5f);
		Engine.Run(1.5f);
		Throw(300, 0.5f);
		Assert.True(Engine.RunUntil(() => Play.Sent("endChallengeGame"), 8));
		string points = Play.Text("Canvas/Points");
		// The challenge end message carries only the score, as a string.
		Assert.Equal("{\"score\":\"" + points + "\"}", Play.LastSent("endChallengeGame").ToString());
		Assert.Equal(points + " pts", Play.Text("Canvas/FirstPlayerPanel/Points"));
		Assert.False(Shown("Canvas/SecondPlayerPanel"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheSecondPlayerFinishingShowsTheSecondPanel()
	{
		// As the second player, the score goes to the second panel instead.
		Play.Start(Settings("challenge.json").Also("isChallenger", "false"));
		Commands.Do("click Canvas/Finish");
		Assert.Equal(0, Play.LastSent("endChallengeGame")["score"].AsInt);
		Assert.Equal("0 pts", Play.Text("Canvas/SecondPlayerPanel/Points"));
		Assert.False(Shown("Canvas/FirstPlayerPanel"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ThePlayersCardPictureLoadsOntoTheCards()
	{
		int port = Play.FreePort();
		using (var server = new GameService.Server(port))
		{
			server.Start();
			Play.Start(Play.AtPort(Play.Settings("challenge.json"), port));
			// The picture is served by the local service, so the wait uses frames paced at about
			// real time.
			Assert.True(Await(() => GameConfig.Instance.playerCardTexture != null));
			Texture picture = GameConfig.Instance.playerCardTexture;
			Assert.Equal("card", picture.name);
			Assert.Same(picture, Commands.CurrentCard().renderer.material.mainTexture);
			Throw();
			Engine.Run(1.5f);
			// The next card reuses the same texture object.
			Assert.Same(picture, Commands.CurrentCard().renderer.material.mainTexture);
			Assert.False(Shown("Logger/Canvas"));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFailedPictureLoadShowsTheLoggerLineFor5Seconds()
	{
		Play.Start(Play.AtPort(Play.Settings("challenge.json"), Play.FreePort()));
		// Nothing listens on the free port, so the load fails and the logger shows the error line.
		Assert.True(Await(() => Shown("Logger/Canvas")));
		Assert.Equal(LoadError, Play.Text("Logger/Canvas/Text"));
		Assert.Null(GameConfig.Instance.playerCardTexture);
		Engine.Run(4.6f);
		Assert.True(Shown("Logger/Canvas"));
		Engine.Run(0.6f);
		Assert.False(Shown("Logger/Canvas"));
		Assert.Empty(Engine.Errors);
	}
}

static class JsonEdit
{
	public static JSONNode Also(this JSONNode s, string key, string value)
	{
		// Sets the key and returns the same node, so settings can be edited inline.
		s[key] = value;
		return s;
	}
}
