// Stand-in for the game's Unity scenes: levels 0-9 built in code with blank placeholder art.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Levels
{
	public static readonly string[] Names = { "Start", "Coins1", "Coins2", "Coins3", "Challenge1", "Challenge2", "Challenge3", "Multiplayer1", "Multiplayer2", "Multiplayer3" };
	public static readonly string[] Sounds = { "environment", "throw_card", "card_collide", "show_score", "won_game", "button_click", "wind" };
	// Where a held card waits, and how far a middling swipe (300 px in 0.25 s, finger speed 12) throws it.
	public static readonly Vector3 CardStart = new Vector3(0, 0.85f, 0.7f);
	const float Reach = 5f, Drop = 0.85f, Swipe = 12f, AutoForce = 40f;
	const float SwipeForce = 0.54f, AutoShootForce = 0.3f;

	public static void Register()
	{
		for (int i = 0; i < Names.Length; i++)
		{
			int level = i;
			Engine.AddLevel(level, Names[level], () => Build(level));
		}
	}

	static void Build(int level)
	{
		if (level == 0)
		{
			GameObject net = Obj("NetHelper");
			net.AddComponent<NetHelper>();
			net.AddComponent<Init>();
			GameObject logger = Obj("Logger");
			logger.AddComponent<UILogger>();
			Label(Obj("Canvas", logger), "Text", "");
			return;
		}
		int mode = (level - 1) / 3, scenario = (level - 1) % 3 + 1;
		float wallZ = 5.6f + 0.6f * scenario;
		Transform scoreText = ScoreTextPrefab();

		GameObject model = Obj("LevelModel");
		GameObject reference = Obj("WallPositionReference", model, new Vector3(0, 0.01f, wallZ));
		if (scenario == 3) reference.AddComponent<LineControler>().height = 0.01f;
		else reference.AddComponent<ReferenceObjectDistance>();
		GameObject triggers = Obj("ExtraPointsTriggers", model);
		Solid("Bonus100", triggers, new Vector3(0, 0, wallZ - 0.3f), new Vector3(1.2f, 1, 0.6f), 0, true).AddComponent<ExtraPoints>().points = 100;
		Solid("Bonus50", triggers, new Vector3(0, 0, wallZ - 1f), new Vector3(2f, 1, 0.8f), 0, true).AddComponent<ExtraPoints>().points = 50;
		GameObject wall = Solid("Wall", model, new Vector3(0, 2, wallZ + 0.15f), new Vector3(8, 6, 0.3f));
		wall.AddComponent<WallPosition>();
		wall.AddComponent<RandomMaterial>().materials = new[] { new Material { name = "brick" }, new Material { name = "wood" }, new Material { name = "stone" } };
		Solid("Floor", model, new Vector3(0, -0.5f, 6), new Vector3(20, 1, 30), 9);
		Obj("ExtraPointCheck").AddComponent<ExtraPointCheck>();
		Obj("FinalCameraPos", null, new Vector3(0, 1.6f, wallZ - 2.5f)).transform.rotation = Quaternion.Euler(25, 0, 0);
		GameObject arrow = Obj("Arrow");
		arrow.AddComponent<Renderer>().material = new Material { name = "arrow", color = Color.green };
		arrow.AddComponent<Arrow>();
		Obj("Fireworks", null, new Vector3(0, 2.5f, wallZ)).AddComponent<ParticleSystem>();
		Obj("AndroidInterface").AddComponent<AndroidInterface>();
		Obj("CardShootHeigth").AddComponent<CardShootHeigth>();

		GameObject cam = MainCamera(mode, wall.transform);
		GameObject canvas = Obj("Canvas");
		Number(canvas, "Cards", "Cards: ");
		GameObject slider = Obj("HeightSlider", canvas);
		slider.AddComponent<Slider>();
		slider.AddComponent<UIHeightIndicator>();
		GameObject scoreManager = Obj("ScoreManager");
		GameObject generator = Obj("CardsGenerator");
		MultiplayerCardsGenerator cards = generator.AddComponent<MultiplayerCardsGenerator>();
		cards.cardPrefab = CardPrefab(level, scoreText);

		if (mode == 0)
		{
			scoreManager.AddComponent<CoinsScoreManager>();
			UIController ui = canvas.AddComponent<UIController>();
			Number(canvas, "Coins", "");
			Number(canvas, "Lifes", "");
			GameObject won = Obj("WonGame", canvas);
			Translated(Label(won, "Title", "You won!").gameObject, "You won!", "¡Ganaste!", "Hai vinto!", "Você ganhou!");
			Label(won, "Coins", "");
			Btn(won, "PlayAgain", ui.PlayAgain);
			Btn(won, "Exit", ui.ExitGame);
			GameObject outOfLifes = Obj("OutOfLifes", canvas);
			Label(outOfLifes, "Time", "").gameObject.AddComponent<UITimer>();
			Btn(outOfLifes, "Exit", ui.ExitGame);
			GameObject panel = Obj("OptionsPanel", canvas);
			UIOptionsPanel options = panel.AddComponent<UIOptionsPanel>();
			UISoundButton sound = Btn(panel, "Sound", null).gameObject.AddComponent<UISoundButton>();
			sound.onColor = Color.white;
			sound.offColor = Color.gray;
			Btn(panel, "Exit", panel.AddComponent<ExitApp>().Exit);
			Btn(canvas, "Options", options.Show);
			if (level == 1) AddTutorial(canvas);
		}
		else if (mode == 1)
		{
			scoreManager.AddComponent<ChallengeScoreManager>();
			ChallengeUIController ui = canvas.AddComponent<ChallengeUIController>();
			Number(canvas, "Points", "");
			foreach (string panel in new[] { "FirstPlayerPanel", "SecondPlayerPanel" })
			{
				GameObject p = Obj(panel, canvas);
				Label(p, "Points", "");
				Btn(p, "Exit", ui.ExitGame);
			}
			Targets(wallZ, scoreText);
		}
		else
		{
			scoreManager.AddComponent<MultiplayerScoreManager>();
			Number(canvas, "PlayerScore", "");
			Number(canvas, "RivalScore", "");
			Btn(canvas, "Replay", cam.GetComponent<CameraAnimationFinish>().BackToInitialPosition);
			GameObject rival = Obj("RivalCard");
			rival.transform.localScale = new Vector3(0.063f, 0.005f, 0.088f);
			rival.AddComponent<Renderer>().material = new Material { name = "rivalCard" };
			rival.AddComponent<RivalCard>().textPrefab = scoreText;
			rival.AddComponent<CardAutoShootEffect>();
			Obj("RivalCardsManager").AddComponent<RivalCardControl>().cardPrefab = Engine.MakePrefab(rival).transform;
			GameObject indicator = Obj("ScoreIndicator", null, new Vector3(0, 2.2f, 4));
			for (int i = 1; i <= 3; i++)
			{
				GameObject s = Obj("Score0" + i, indicator, new Vector3(0.6f * (i - 2), 2.2f, 4));
				s.AddComponent<TextMesh>();
				s.AddComponent<Renderer>().material = new Material { name = "score" };
				CardScore score = s.AddComponent<CardScore>();
				score.showScoreAnim = Curve(0, 0, 0.3f, 1.2f, 0.5f, 1);
				score.playSound = i == 1;
			}
			indicator.AddComponent<ScoreIndicator>();
		}
		if (mode != 2) Btn(canvas, "Finish", cards.FinishGame);
	}

	static GameObject MainCamera(int mode, Transform wall)
	{
		GameObject cam = Obj("Main Camera", null, new Vector3(0, 1.2f, 0));
		cam.transform.rotation = Quaternion.Euler(15, 0, 0);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject system = Obj("SoundSystem", cam);
		foreach (string name in Sounds)
		{
			GameObject s = Obj(name, system);
			s.AddComponent<AudioSource>();
			s.AddComponent<SoundPause>();
			if (name == "wind") s.AddComponent<WindSound>().burstAnim = Curve(0, 0, 0.5f, 1, 1, 0);
		}
		system.AddComponent<SoundSystem>();
		GameObject prize = Obj("ExtraPoints", cam, new Vector3(0, 1.5f, 2));
		GameObject text = Obj("Text", prize, new Vector3(0, 1.5f, 2));
		text.AddComponent<TextMesh>();
		text.AddComponent<Animator>();
		text.AddComponent<Renderer>().material = new Material { name = "prize" };
		prize.AddComponent<PrizeShow>();
		Obj("TimeBar", cam).AddComponent<TimeBar>().texture = Tex("timeBarTex", 256, 16);
		cam.AddComponent<UI>();
		YouWin win = cam.AddComponent<YouWin>();
		win.texture = Tex("youWinTex", 512, 117);
		win.sizeAnim = Curve(0, 0, 1, 1.1f, 1.5f, 0.95f, 2, 1.1f);
		win.enabled = false;
		YouLose lose = cam.AddComponent<YouLose>();
		lose.texture = Tex("youLoseTex", 512, 117);
		lose.enabled = false;
		cam.AddComponent<CameraAnimationFinish>();
		cam.AddComponent<CameraParallaxEffect>().parallaxPoint = wall;
		cam.AddComponent<Fireworks>();
		if (mode > 0)
		{
			UIOptions options = cam.AddComponent<UIOptions>();
			options.optionTex = Tex("optionTex", 256, 64);
			options.windowTex = Tex("windowTex", 256, 320);
			options.soundOnTex = Tex("soundOnTex", 256, 64);
			options.soundOffTex = Tex("soundOffTex", 256, 64);
			options.resetAcelTex = Tex("resetAcelTex", 256, 64);
			options.quitTex = Tex("quitTex", 256, 64);
			options.style = new GUIStyle();
			QuitConfirmationWindow quit = cam.AddComponent<QuitConfirmationWindow>();
			quit.texture = Tex("quitWindowTex", 512, 384);
			quit.style = options.style;
		}
		if (mode == 2)
		{
			cam.AddComponent<SetCameraToBestCard>();
			cam.AddComponent<OpponentLeavePopup>().texture = Tex("opponentLeaveTex", 512, 384);
		}
		return cam;
	}

	static Transform CardPrefab(int level, Transform scoreText)
	{
		GameObject card = Solid("Card", null, CardStart, new Vector3(0.063f, 0.005f, 0.088f), 8);
		card.AddComponent<Rigidbody>().useGravity = false;
		card.AddComponent<HoldingCardEffect>().holdingVariation = Curve(0, 0, 0.25f, 1, 0.5f, 0, 0.75f, -1, 1, 0);
		CardPhysicsControl physics = card.AddComponent<CardPhysicsControl>();
		physics.rotationFactor = 0.5f;
		physics.randomFactor = 0.2f;
		physics.outControlTorque = 2;
		physics.outOfControlForceRange = new[] { 0f, 0.5f };
		physics.overSpeedForceFactor = 2;
		physics.minimunSpeed = 0.5f;
		physics.maxSpeed = 20;
		physics.lift = 0.5f;
		card.AddComponent<CardSound>();
		bool auto = level == 3 || level == 6;
		Card script = auto ? card.AddComponent<CardAutoShoot>() : level >= 7 ? card.AddComponent<MultiplayerCard>() : (Card)card.AddComponent<CardPlayerTraining>();
		float force = auto ? AutoShootForce : SwipeForce;
		Set(script, "rotSpeed", new Vector3(0, 0, 15));
		Set(script, "maxSpeed", 16f);
		Set(script, "forceMultiplier", force);
		Set(script, "textPrefab", scoreText);
		Set(script, "verticalAccel", Aim(force * (auto ? AutoForce : Swipe)));
		return Engine.MakePrefab(card).transform;
	}

	// Speed factor per launch height so that a middling swipe lands Reach ahead whatever the height.
	static AnimationCurve Aim(float speed)
	{
		Keyframe[] keys = new Keyframe[11];
		for (int i = 0; i <= 10; i++)
		{
			float a = 1.3707963f * i / 10f, cos = Mathf.Cos(a);
			keys[i] = new Keyframe(i / 10f, Mathf.Sqrt(9.81f * Reach * Reach / (2 * cos * cos * (Drop + Reach * Mathf.Tan(a)))) / speed);
		}
		return new AnimationCurve(keys);
	}

	static Transform ScoreTextPrefab()
	{
		GameObject text = Obj("ScoreText");
		text.AddComponent<TextMesh>();
		text.AddComponent<Renderer>().material = new Material { name = "scoreText" };
		// CardScoreEffect is internal to the game assembly.
		Type type = typeof(CardScore).Assembly.GetType("CardScoreEffect");
		object effect = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(text, null);
		Set(effect, "playerColor", Color.white);
		Set(effect, "rivalColor", Color.red);
		Set(effect, "extraPointColor", Color.yellow);
		return Engine.MakePrefab(text).transform;
	}

	static void Targets(float wallZ, Transform scoreText)
	{
		GameObject parent = Obj("CardsForScore");
		for (int i = 0; i < 20; i++)
		{
			Vector3 at = new Vector3(-1f + 0.5f * (i % 5), 0.02f, wallZ - 0.6f - 0.8f * (i / 5));
			GameObject target = Solid("CardForScore" + (i + 1), parent, at, new Vector3(0.3f, 0.04f, 0.4f));
			GameObject points = Obj("Points", target, at + new Vector3(0, 0.1f, 0));
			points.AddComponent<TextMesh>();
			CardForScore score = target.AddComponent<CardForScore>();
			score.score = 50 * (1 + i % 4);
			score.animator = target.AddComponent<Animator>();
			score.coins = target.AddComponent<ParticleSystem>();
			score.points = points.GetComponent<TextMesh>();
			score.cardScoreEffectPrefab = scoreText;
		}
		parent.AddComponent<CardsForScoreManager>();
	}

	static void AddTutorial(GameObject canvas)
	{
		GameObject tutorial = Obj("Tutorial");
		Translated(Obj("Step1", tutorial), "Touch the card", "Toca la carta", "Tocca la carta", "Toque a carta");
		Translated(Obj("Step2", tutorial), "Slide it forward", "Deslízala hacia adelante", "Falla scorrere avanti", "Deslize para a frente");
		Translated(Obj("Step3", tutorial), "Land it near the wall", "Déjala cerca del muro", "Lasciala vicino al muro", "Deixe perto do muro");
		tutorial.AddComponent<Tutorial>();
		GameObject flag = Obj("Flag", canvas);
		flag.AddComponent<Image>();
		AutoLanguajeImage image = flag.AddComponent<AutoLanguajeImage>();
		image.enSprite = new Sprite { name = "flag_en" };
		image.esSprite = new Sprite { name = "flag_es" };
		image.itSprite = new Sprite { name = "flag_it" };
		image.ptSprite = new Sprite { name = "flag_pt" };
	}

	// A TextMesh (new object) or a UI Text (object that has one) that follows the system language.
	static void Translated(GameObject g, string en, string es, string it, string pt)
	{
		if (g.GetComponent<Text>() != null)
		{
			AutoLanguajeUIText t = g.AddComponent<AutoLanguajeUIText>();
			t.enString = en; t.esString = es; t.itString = it; t.ptString = pt;
			return;
		}
		g.AddComponent<TextMesh>();
		AutoLanguajeText m = g.AddComponent<AutoLanguajeText>();
		m.enString = en; m.esString = es; m.itString = it; m.ptString = pt;
	}

	static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = position;
		return g;
	}

	static GameObject Solid(string name, GameObject parent, Vector3 position, Vector3 scale, int layer = 0, bool trigger = false)
	{
		GameObject g = Obj(name, parent, position);
		g.transform.localScale = scale;
		g.layer = layer;
		g.AddComponent<BoxCollider>().isTrigger = trigger;
		if (!trigger) g.AddComponent<Renderer>().material = new Material { name = name };
		return g;
	}

	static Text Label(GameObject parent, string name, string text)
	{
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static void Number(GameObject parent, string name, string prefix)
	{
		Label(parent, name, prefix + "0").gameObject.AddComponent<UINumber>().prefix = prefix;
	}

	static Button Btn(GameObject parent, string name, UnityAction action)
	{
		GameObject g = Obj(name, parent);
		g.AddComponent<Image>();
		Button b = g.AddComponent<Button>();
		if (action != null) b.onClick.AddListener(action);
		Label(g, "Text", name);
		return b;
	}

	static Texture2D Tex(string name, int w, int h) => new Texture2D(w, h) { name = name };

	static AnimationCurve Curve(params float[] tv)
	{
		Keyframe[] keys = new Keyframe[tv.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1]);
		return new AnimationCurve(keys);
	}

	static void Set(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);
}
