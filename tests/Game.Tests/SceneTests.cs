/*
 * Checks scene behaviour: the sliding options overlay drawn with the immediate GUI, and the canvas
 * options panel. It covers sound muting and its persistence in player prefs, the tilt arrow and
 * camera sway, tutorial steps, translation from the system language, level setup, the logger popup
 * and the winning camera flight. Overlay buttons are found by the rectangle of their last draw
 * call and clicked at its centre. Dispose restores LANG and turns sound back on, so a muting or
 * Spanish case does not carry over into the next.
 */
using System;
using System.Globalization;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests : IDisposable
{
	/// <summary>
	/// Captured when each test instance is built, before the test changes it.
	/// </summary>
	readonly string lang = Environment.GetEnvironmentVariable("LANG");

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("LANG", lang);
		PlayerPrefs.SetInt("SoundEnabled", 1);
		PlayerPrefs.Save();
	}

	// Challenge settings whose card picture load fails on a free port.
	static JSONNode Challenge(int scenario)
	{
		// Nothing listens on the free port, so the picture request fails without any service
		// running.
		JSONNode s = Play.AtPort(Play.Settings("challenge.json"), Play.FreePort());
		s["scenaryNumber"].AsInt = scenario;
		return s;
	}

	/// <summary>
	/// The label is matched after a space, e.g. " windowTex", and the draw's second field is read
	/// as x,y,width,height.
	/// </summary>
	static float[] Box(string what) => Engine.Draws.Last(d => d.Contains(" " + what)).Split(' ')[1].Split(',')
		.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

	static void Tap(string what)
	{
		float[] r = Box(what);
		Engine.Click(r[0] + r[2] / 2, r[1] + r[3] / 2);
		Engine.Step();
	}

	static void OpenOptions()
	{
		Tap("optionTex");
		Engine.Run(0.3f);
	}

	static bool Drawn(string what) => Engine.Draws.Any(d => d.Contains(what));
	static bool On(string path) => GameObject.Find(path) != null;
	static AudioSource Sound(string name) => Play.Find<AudioSource>("Main Camera/SoundSystem/" + name);
	static SoundSystem Sounds() => Play.Find<SoundSystem>("Main Camera/SoundSystem");

	[Fact]
	public void OptionButtonSlidesTheWindowOpenAndClosedWithTheVersion()
	{
		Play.Start(Challenge(1));
		// The window's y coordinate shows how far it has slid.
		float closed = Box("windowTex")[1];
		Assert.False(Drawn(UI.VERSION));

		Tap("optionTex");
		Engine.Run(0.1f);
		float half = Box("windowTex")[1];
		Engine.Run(0.2f);
		float open = Box("windowTex")[1];
		// At 0.1 seconds the window lies strictly between closed and open, so it slides rather
		// than jumps.
		Assert.InRange(half, closed + 1, open - 1);
		Assert.Contains(Engine.Draws, d => d.StartsWith("Label") && d.Contains("\"" + UI.VERSION + "\""));
		// The " a=1.00" in the draw call marks the quit button drawn at full alpha.
		Assert.True(Drawn(" quitTex a=1.00"));

		Tap("optionTex");
		Engine.Run(0.3f);
		Assert.Equal(closed, Box("windowTex")[1]);
		Assert.False(Drawn(UI.VERSION));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OverlaySoundToggleMutesAndUnmutingRestartsTheAmbience()
	{
		Play.Start(Challenge(1));
		Assert.True(Sound("environment").isPlaying);
		OpenOptions();

		Tap("soundOnTex");
		// One more frame lets the ambience stop.
		Engine.Step();
		Assert.False(Sounds().GetSoundEnabled());
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.False(Sound("environment").isPlaying);

		Tap("soundOffTex");
		Assert.True(Sounds().GetSoundEnabled());
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled", 0));
		Assert.True(Sound("environment").isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TiltResetZeroesTheArrowAndTheThrowsFromThen()
	{
		Play.Start(Challenge(3));
		Engine.SetAcceleration(new Vector3(0, -0.5f, -0.5f));
		Engine.Run(2);
		Material arrow = Play.Find<Renderer>("Arrow").material;
		// After 2 seconds of tilt, the arrow's red channel has passed 0.5.
		Assert.True(arrow.color.r > 0.5f);

		OpenOptions();
		Tap("resetAcelTex");
		// After the reset, the current tilt counts as zero, so the arrow's red falls under 0.05
		// and later throws go flat.
		Engine.Run(3);
		Assert.InRange(arrow.color.r, 0, 0.05f);

		for (int i = 0; i < 2; i++)
		{
			GameObject card = Commands.CurrentCard();
			Commands.Swipe(0, 300);
			// Vertical speed is zero to 3 decimals for both throws after the reset.
			Assert.Equal(0, card.rigidbody.velocity.y, 3);
			Assert.True(card.rigidbody.velocity.z > 1);
			Engine.Run(1.5f);
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void QuitAsksFirstWithTheGamePausedAndYesLeavesWith5101()
	{
		Play.Start(Challenge(1));
		OpenOptions();
		Tap("quitTex");
		Engine.Step();
		// The quit prompt stops time and hides the overlay buttons, and the option button does not
		// reopen the window while the prompt is up.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Drawn("\"Quit the game?\""));
		Assert.False(Drawn(" quitTex a=1.00"));
		Tap("optionTex");
		Engine.Step();
		Assert.False(Drawn(UI.VERSION));

		Tap("\"No\"");
		// No resumes time and sends nothing to the host.
		Assert.Equal(1, Time.timeScale);
		Engine.Step();
		Assert.False(Drawn("Quit the game?"));
		Assert.False(Play.Sent("endGame"));

		OpenOptions();
		Tap("quitTex");
		Tap("\"Yes\"");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(5101, Play.LastSent("endGame")["errorCode"].AsInt);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OptionsPanelHidesOnATouchOutsideColoursTheSoundButtonAndExits()
	{
		Play.Start(Play.Settings("coins.json"));
		Assert.False(On("Canvas/OptionsPanel"));
		Commands.Do("click Canvas/Options");
		// A touch at 650,1200 keeps the panel open, while one at 100,100 falls outside it and
		// hides it.
		Commands.Touch(650, 1200);
		Assert.True(On("Canvas/OptionsPanel"));
		Commands.Touch(100, 100);
		Assert.False(On("Canvas/OptionsPanel"));

		Commands.Do("click Canvas/Options");
		Image image = Play.Find<Image>("Canvas/OptionsPanel/Sound");
		Commands.Do("click Canvas/OptionsPanel/Sound");
		// The sound button's image turns gray when muted and white when on.
		Assert.Equal(Color.gray, image.color);
		Assert.False(Sounds().GetSoundEnabled());
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
		Commands.Do("click Canvas/OptionsPanel/Sound");
		Assert.Equal(Color.white, image.color);
		Assert.True(Sounds().GetSoundEnabled());

		Commands.Do("click Canvas/OptionsPanel/Exit");
		Assert.True(com.taltevan.docc.games.SlideUnityActivity.Closed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SoundOffSurvivesARestartAndTheOverlayShowsIt()
	{
		Play.Start(Play.Settings("coins.json"));
		Commands.Do("click Canvas/Options");
		Commands.Do("click Canvas/OptionsPanel/Sound");
		// Finishing lets the next Start begin a fresh scene, while the muted setting stays in
		// prefs.
		Commands.Do("click Canvas/Finish");
		Assert.True(Play.Sent("endCoinsGame"));

		// The per-process prefs file carries the muted state into the challenge scene.
		Play.Start(Challenge(1));
		Assert.False(Sounds().GetSoundEnabled());
		Assert.False(Sound("environment").isPlaying);
		OpenOptions();
		Assert.True(Drawn("soundOffTex a=1.00"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void NamedSoundsPlayOnceAndPauseResumesWhileStopFadesOut()
	{
		Play.Start(Play.Settings("coins.json"));
		AudioSource score = Sound("show_score");
		Sounds().PlaySound("show_score");
		Assert.True(score.isPlaying);
		// Playing a sound that is already playing keeps its place, 1.3 seconds in.
		score.time = 1.3f;
		Sounds().PlaySound("show_score");
		Assert.Equal(1.3f, score.time);

		SoundPause pause = score.GetComponent<SoundPause>();
		pause.Pause();
		Assert.False(score.isPlaying);
		pause.Play();
		Assert.True(score.isPlaying);
		Assert.Equal(1.3f, score.time);

		// Stop fades the volume out over about a second, reaching about half at 0.5 seconds, then
		// stops the sound and restores the volume to 1; a later play starts from 0.
		pause.Stop();
		Engine.Run(0.5f);
		Assert.True(score.isPlaying);
		Assert.InRange(score.volume, 0.4f, 0.6f);
		Engine.Run(0.6f);
		Assert.False(score.isPlaying);
		Assert.Equal(1, score.volume);
		Sounds().PlaySound("show_score");
		Assert.Equal(0, score.time);
		pause.Stop();
		Engine.Run(0.5f);
		// Calling Play during the fade cancels it and brings the volume back to 1.
		pause.Play();
		Engine.Run(0.5f);
		Assert.Equal(1, score.volume);

		// With sound off, PlaySound does not start the source.
		Sounds().SetSoundEnabled(false);
		Sounds().PlaySound("won_game");
		Assert.False(Sound("won_game").isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WindGustsRaiseTheVolumeAboveItsNormalLevel()
	{
		Play.Start(Play.Settings("coins.json"));
		AudioSource wind = Sound("wind");
		// The wind sits at 0.7, rises above 1.5 in a gust within 6.6 seconds, and is back at 0.7
		// within 1.1 more.
		Assert.True(Engine.RunUntil(() => wind.volume == 0.7f, 7.2f));
		Assert.True(Engine.RunUntil(() => wind.volume > 1.5f, 6.6f));
		Assert.True(Engine.RunUntil(() => wind.volume == 0.7f, 1.1f));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstLevelThrowStepsTheTutorialAndTheCardHitSounds()
	{
		Play.Start(Play.Settings("coins.json"));
		Assert.True(On("Tutorial/Step1"));
		Assert.False(On("Tutorial/Step2"));
		int frame = 0;
		// Each yielded swipe step is followed by a frame, and by frame 40 the tutorial has moved
		// to step 2.
		foreach (bool f in Commands.SwipeFrames(0, 300, 1f))
		{
			Engine.Step();
			if (++frame == 40) Assert.True(On("Tutorial/Step2") && !On("Tutorial/Step1"));
		}
		Assert.True(On("Tutorial/Step3") && !On("Tutorial/Step2"));
		Assert.False(Sound("card_collide").isPlaying);
		// The hit sound starts only once the card collides, within 3 seconds.
		Assert.True(Engine.RunUntil(() => Sound("card_collide").isPlaying, 3));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SpanishSystemLanguageTranslatesTextsAndImages()
	{
		// The system language is given through LANG, set before the game starts; Dispose restores
		// it.
		Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
		Play.Start(Play.Settings("coins.json"));
		Assert.Equal("Toca la carta", Play.Find<TextMesh>("Tutorial/Step1").text);
		Assert.Equal("flag_es", Play.Find<Image>("Canvas/Flag").sprite.name);
		Commands.Do("click Canvas/Finish");
		Engine.Step();
		Assert.Equal("¡Ganaste!", Play.Text("Canvas/WonGame/Title"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSetupPicksTheWallMaterialAndPlacesWallLineAndFinalCamera()
	{
		JSONNode s = Play.Settings("coins.json");
		s["scenaryNumber"].AsInt = 3;
		Play.Start(s);
		GameObject wall = GameObject.Find("LevelModel/Wall");
		// Scenario 3 picks one of three wall materials, raises the wall to between 0 and just
		// under 2, places the wall line between 4.8 and 7, and puts the final camera at the same
		// z.
		Assert.Contains(wall.renderer.material.name, new[] { "brick", "wood", "stone" });
		Assert.InRange(wall.transform.position.y, 0f, 1.999f);
		float z = GameObject.Find("LevelModel/WallPositionReference").transform.position.z;
		Assert.InRange(z, 4.8f, 7f);
		Assert.Equal(z, GameObject.Find("FinalCameraPos").transform.position.z);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TiltSwaysTheCameraAndTurnsTheArrowRed()
	{
		Play.Start(Play.Settings("coins.json"));
		Color start = Play.Find<Renderer>("Arrow").material.color;
		Engine.SetAcceleration(new Vector3(1, 0, 0));
		Engine.Run(3);
		// A sideways tilt of 1 sways the camera to x 0.1 and turns the arrow from green to red,
		// pitched to 348 degrees.
		Assert.Equal(0.1f, GameObject.Find("Main Camera").transform.position.x, 2);
		Color c = Play.Find<Renderer>("Arrow").material.color;
		Assert.Equal(Color.green, start);
		Assert.True(c.r > 0.99f && c.g < 0.05f && c.b < 0.01f);
		Assert.Equal(348, GameObject.Find("Arrow").transform.eulerAngles.x, 0);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoggerPopupHidesFiveSecondsAfterTheLastMessage()
	{
		Play.Start(Play.Settings("coins.json"));
		UILogger logger = Play.Find<UILogger>("Logger");
		logger.Log("first");
		// A new message restarts the 5-second hide, so the popup is still up at 8.9 seconds and
		// gone by 9.1.
		Engine.Run(4);
		Assert.Equal("first", Play.Text("Logger/Canvas/Text"));
		logger.Log("second");
		Engine.Run(4.9f);
		Assert.Equal("second", Play.Text("Logger/Canvas/Text"));
		Engine.Run(0.2f);
		Assert.False(On("Logger/Canvas"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WinFlightShowsFireworksAndFlyingBackReloadsTheLevel()
	{
		Play.Start(Play.Settings("coins.json"));
		GameObject cam = GameObject.Find("Main Camera");
		Vector3 start = cam.transform.position;
		Assert.False(On("Fireworks"));
		// Sending OnGameWin directly starts the win flight without playing a match.
		cam.SendMessage("OnGameWin");
		Engine.Run(1.1f);
		Assert.True(On("Fireworks"));
		Assert.True(Drawn("youWinTex"));
		Assert.True(Vector3.Distance(GameObject.Find("FinalCameraPos").transform.position, cam.transform.position) < 0.01f);

		// The flight back takes between 0.5 and 1.1 seconds, after which level 1 reloads with a
		// new camera at the start position and no fireworks.
		cam.GetComponent<CameraAnimationFinish>().BackToInitialPosition();
		Engine.Run(0.5f);
		Assert.Same(cam, GameObject.Find("Main Camera"));
		Engine.Run(0.6f);
		Assert.NotSame(cam, GameObject.Find("Main Camera"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(start, GameObject.Find("Main Camera").transform.position);
		Assert.False(On("Fireworks"));
		Assert.Empty(Engine.Errors);
	}
}
