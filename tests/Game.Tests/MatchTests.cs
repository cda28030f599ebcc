/*
 * Plays multiplayer matches against a local game service over HTTP. The game runs as the first
 * player under the simulated engine, and the test acts as the second player through direct
 * requests. Helpers post rival throws, read back what the game sent, pace frames against real time
 * and read scores from the scene's text. Cases cover a won match, timed-out throws with a
 * tiebreak, two-way messages, a dead or flaky service, the rival leaving and quitting from the
 * options. Every case starts on a free port and ends by checking that no engine errors were
 * logged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using com.taltevan.docc.games;
using GameService;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class MatchTests
{
	/// <summary>
	/// Shared by every request the tests make as the rival.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	// The rival: a request to the service as p2, its message wrapped as NetHelper wraps it.
	static JSONNode Post(int port, string path, string message = null)
	{
		// Each request carries player2's settings with the URLs moved to this port, so the service
		// sees it as coming from the other player.
		JSONNode body = Play.AtPort(Play.Settings("player2.json"), port);
		if (message != null) body["message"] = "\"" + message + "\"";
		// Blocking on both Result calls makes the rival's request finish before the test steps any
		// more frames.
		return JSON.Parse(http.PostAsync("http://127.0.0.1:" + port + "/" + path, new StringContent(body.ToString())).Result.Content.ReadAsStringAsync().Result);
	}

	static void Rival(int port, float x, float y, float z)
	{
		JSONClass m = new JSONClass();
		m["position"]["x"].AsFloat = x; m["position"]["y"].AsFloat = y; m["position"]["z"].AsFloat = z;
		m["id"] = UnityEngine.Random.value.ToString();
		Assert.Equal(0, Post(port, "write", m.ToString())["errorCode"].AsInt);
	}

	static string ReadP1(int port)
	{
		JSONNode r = Post(port, "read");
		Assert.Equal(0, r["errorCode"].AsInt);
		// The message comes back still wrapped in quotes, and Trim removes them from both ends.
		return ((string)r["message"]).Trim('"');
	}

	static Vector3 SentPosition(int port)
	{
		// The first player's message is JSON holding x, y and z under position.
		JSONNode p = JSON.Parse(ReadP1(port))["position"];
		return new Vector3(p["x"].AsFloat, p["y"].AsFloat, p["z"].AsFloat);
	}

	// Frames paced against the real network.
	static bool Wait(Func<bool> c, float max = 20) => Engine.RunUntil(() => { Thread.Sleep(4); return c(); }, max);

	static NetHelper Begin(int port, bool loaded = true)
	{
		// Play.Start resets the engine, so each Begin runs a fresh game with player1's settings
		// pointed at this port.
		Play.Start(Play.AtPort(Play.Settings("player1.json"), port));
		NetHelper net = Play.Find<NetHelper>("NetHelper");
		// With loaded set, this waits up to 12 seconds for the rival card and avatar textures and
		// the player's card texture; the dead-service case passes false because nothing can load.
		if (loaded) Assert.True(Wait(() => net.RivalCardTexture != null && net.RivalAvatarTexture != null && GameConfig.Instance.playerCardTexture != null, 12));
		return net;
	}

	/// <summary>
	/// Only active objects count, so spawned rival cards are tallied by their clone name.
	/// </summary>
	static GameObject[] Named(string name) => Engine.Objects.Where(g => g.name == name && g.activeInHierarchy).ToArray();
	static string Slot(int i) => Play.Find<TextMesh>("ScoreIndicator/Score0" + i).text;
	/// <summary>
	/// Closing tags are removed and the text is split on the opening tag, leaving numbers to sum;
	/// e.g. "12&lt;color=#ffd800&gt;&lt;size=20&gt;+5&lt;/size&gt;&lt;/color&gt;" becomes "12" and
	/// "5", giving 17, and a plain "0" gives 0.
	/// </summary>
	static int Points(string slot) => slot.Replace("</size></color>", "").Split("<color=#ffd800><size=20>+").Sum(int.Parse);
	/// <summary>
	/// A banner counts as shown when its behaviour on the main camera is enabled.
	/// </summary>
	static bool Banner<T>() where T : Behaviour => Play.Find<T>("Main Camera").enabled;

	// Counts the results that reach the camera.
	public class Results : MonoBehaviour
	{
		/// <summary>
		/// Both outcomes add to one count, so a value of 1 shows that exactly one result message
		/// reached the camera.
		/// </summary>
		public int count;
		public void OnGameWin() { count++; }
		public void OnGameLose() { count++; }
	}

	static void Tap(string what)
	{
		// Takes the last draw call mentioning the label, reads its second space-separated field as
		// x,y,width,height, and clicks the centre; e.g. "10,20,100,40" clicks (60,40).
		float[] r = Engine.Draws.Last(d => d.Contains(what)).Split(' ')[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		Engine.Click(r[0] + r[2] / 2, r[1] + r[3] / 2);
		// One frame lets the GUI handle the click.
		Engine.Step();
	}

	[Fact]
	public void MatchIsPlayedThroughTheServiceAndWon()
	{
		int port = Play.FreePort();
		using (var server = new Server(port))
		{
			server.Start();
			Begin(port);
			Results results = Camera.main.gameObject.AddComponent<Results>();
			Engine.Step();
			Assert.Contains(Engine.Draws, d => d.StartsWith("DrawTexture 10,10,") && d.Contains(" avatar1 "));
			Assert.Contains(Engine.Draws, d => d.Contains(" avatar2 "));
			Vector3 best = Vector3.zero;
			int total = 0;
			for (int i = 0; i < 3; i++)
			{
				GameObject card = Commands.CurrentCard();
				Assert.Equal("card", card.renderer.sharedMaterial.mainTexture.name);
				// Each swipe is shorter than the last (300, 260, then 220 pixels), so the three
				// cards land at different depths.
				Commands.Swipe(0, 300 - 40 * i);
				float thrown = Time.time;
				// The rival's throw follows at once, at x = 0, 0.2, then 0.4.
				Rival(port, 0.2f * i, 0, 3);
				Assert.True(Wait(() => Named("RivalCard(Clone)").Length == i + 1));
				// Runs until 2.6 seconds after the throw, with at most 3 seconds of frames, so the
				// card has settled and its position has been sent.
				Engine.RunUntil(() => Time.time > thrown + 2.6f, 3);
				Vector3 sent = SentPosition(port);
				Assert.True(Vector3.Distance(card.transform.position, sent) < 0.01f);
				// Keeps the sent position whose z lies closest to 6.2, because the final camera is
				// checked against it below.
				if (Mathf.Abs(sent.z - 6.2f) < Mathf.Abs(best.z - 6.2f)) best = sent;
				// Slot i+1 holds this card's points, and the running total must match the player
				// score.
				total += Points(Slot(i + 1));
				Assert.Equal(total.ToString(), Play.Text("Canvas/PlayerScore"));
				GameObject rival = Named("RivalCard(Clone)")[i];
				Assert.Equal(new Vector3(0.2f * i, 0, 3), rival.transform.position);
				Assert.Equal("rival_card", rival.renderer.sharedMaterial.mainTexture.name);
				// The rival's score grows by 329 with each card.
				Assert.Equal((329 * (i + 1)).ToString(), Play.Text("Canvas/RivalScore"));
			}
			Assert.True(Wait(() => Play.Sent("endGame")));
			JSONNode end = Play.LastSent("endGame");
			Assert.True(end["winGame"].AsBool);
			Assert.Equal(0, end["errorCode"].AsInt);
			Assert.Equal("p1", (string)end["clientHash"]);
			Engine.Run(1.5f);
			Assert.True(Banner<YouWin>());
			Assert.False(Banner<YouLose>());
			Assert.NotNull(GameObject.Find("Fireworks"));
			// On a win, the final camera position is 3 units short of the best throw on z, with x
			// and y at zero; the camera itself must have flown to within 0.1 of it.
			Assert.True(Vector3.Distance(new Vector3(0, 0, best.z - 3), GameObject.Find("FinalCameraPos").transform.position) < 0.001f);
			Assert.True(Vector3.Distance(new Vector3(0, 0, best.z - 3), GameObject.Find("Main Camera").transform.position) < 0.1f);
			// Once the match is over, slot 1 shows the whole total.
			Assert.Equal(total.ToString(), Slot(1));
			Assert.Equal(1, results.count);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void SlowThrowsAreFailsAndATieGoesToATiebreakCard()
	{
		int port = Play.FreePort();
		using (var server = new Server(port))
		{
			server.Start();
			Begin(port);
			Results results = Camera.main.gameObject.AddComponent<Results>();
			// All three rival throws are queued up front at (-1,-1,-1).
			for (int i = 0; i < 3; i++) Rival(port, -1, -1, -1);
			GameObject card = Commands.CurrentCard();
			// Waits out the time bar's seconds plus 2.9 without throwing, and the card must still
			// be in hand.
			Engine.RunUntil(() => Time.time >= 2.9f + Play.Find<TimeBar>("Main Camera/TimeBar").seconds, 20);
			Assert.Same(card, Commands.CurrentCard());
			Assert.Contains(Engine.Draws, d => d.Contains("timeBarTex"));
			// After 0.4 more seconds the card is replaced, and its timed-out position goes out as
			// (-1,-1,-1).
			Engine.Run(0.4f);
			Assert.NotSame(card, Commands.CurrentCard());
			Assert.Equal(-Vector3.one, SentPosition(port));
			Engine.Run(3);
			Assert.Equal("0", Slot(1));
			// The other two cards time out too, so both sides fail all three; the tie sends no
			// endGame and sets the generator's tiebreak flag.
			Engine.Run(36);
			Assert.Equal(-Vector3.one, SentPosition(port));
			Assert.Equal(-Vector3.one, SentPosition(port));
			Assert.False(Play.Sent("endGame"));
			Assert.True(Play.Find<MultiplayerCardsGenerator>("CardsGenerator").tiebreak);
			Commands.Swipe(0, 150);
			Engine.Run(2.6f);
			Assert.NotEqual(-Vector3.one, SentPosition(port));
			Assert.Equal(Play.Text("Canvas/PlayerScore"), Slot(2));
			Engine.Run(4);
			Assert.False(Play.Sent("endGame"));
			// The rival's tiebreak throw at z 6.1 ends the game as a loss for player 1.
			Rival(port, 0, 0, 6.1f);
			Assert.True(Wait(() => Play.Sent("endGame")));
			Assert.False(Play.LastSent("endGame")["winGame"].AsBool);
			Engine.Run(1.5f);
			Assert.True(Banner<YouLose>());
			Assert.False(Banner<YouWin>());
			Assert.Null(GameObject.Find("Fireworks"));
			// On a loss, the final camera sits at z 3.1, which is the rival's 6.1 less 3.
			Assert.True(Vector3.Distance(new Vector3(0, 0, 3.1f), GameObject.Find("FinalCameraPos").transform.position) < 0.001f);
			Assert.Equal(1, results.count);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void MessagesGoBothWaysThroughTheService()
	{
		int port = Play.FreePort();
		using (var server = new Server(port))
		{
			server.Start();
			NetHelper net = Begin(port);
			for (int i = 0; i < 3; i++) Rival(port, i, 0, 4);
			Assert.True(Wait(() => Named("RivalCard(Clone)").Length == 3));
			bool sent = false;
			// SendMessage and ReciveMessage are coroutines that report through a callback, so they
			// are started on the helper and the test waits on the flag the callback sets.
			net.StartCoroutine(net.SendMessage("hello", () => sent = true));
			Assert.True(Wait(() => sent));
			Assert.Equal("hello", ReadP1(port));
			Assert.Equal(0, Post(port, "write", "hi")["errorCode"].AsInt);
			string got = null;
			net.StartCoroutine(net.ReciveMessage(m => got = m));
			Assert.True(Wait(() => got != null));
			Assert.Equal("hi", got);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void DeadServiceEndsTheGameAfterTheRetries()
	{
		int port = Play.FreePort(), reads = 0;
		TcpListener dead = new TcpListener(IPAddress.Loopback, port);
		dead.Start();
		// It drops every connection, counting the polls.
		Task.Run(() => { try { while (true) using (TcpClient c = dead.AcceptTcpClient()) if (new StreamReader(c.GetStream()).ReadLine().StartsWith("POST /read")) Interlocked.Increment(ref reads); } catch (Exception) { } });
		try
		{
			Begin(port, false);
			// No endGame comes within 9.5 seconds, but one arrives in the next wait, after six
			// read attempts in all, carrying 5100.
			Assert.False(Wait(() => Play.Sent("endGame"), 9.5f));
			Assert.True(Wait(() => Play.Sent("endGame")));
			Assert.Equal(6, reads);
			Assert.Equal(5100, Play.LastSent("endGame")["errorCode"].AsInt);
			// Exactly one endGame reaches the host.
			Assert.Single(SlideUnityActivity.Sent, s => s.StartsWith("endGame"));
			Assert.Empty(Engine.Errors);
		}
		finally { dead.Stop(); }
	}

	[Fact]
	public void SendsAndPollsThatRecoverCountTheirRetriesAfresh()
	{
		int port = Play.FreePort();
		Server server = new Server(port);
		server.Start();
		try
		{
			NetHelper net = Begin(port);
			for (int i = 0; i < 3; i++) Rival(port, i, 0, 4);
			Assert.True(Wait(() => Named("RivalCard(Clone)").Length == 3));
			// Six outages, each failing one send and one poll that their next tries get through.
			for (int i = 0; i < 6; i++)
			{
				// Each round takes the service down before starting a send and a poll, waits half
				// a second so both fail once, then starts a new server on the same port.
				server.Dispose();
				bool sent = false;
				string got = null;
				net.StartCoroutine(net.SendMessage("m" + i, () => sent = true));
				net.StartCoroutine(net.ReciveMessage(m => got = m));
				Wait(() => false, 0.5f);
				server = new Server(port);
				server.Start();
				Assert.Equal(0, Post(port, "write", "r" + i)["errorCode"].AsInt);
				Assert.True(Wait(() => sent && got != null));
				Assert.Equal("r" + i, got);
			}
			// There are six failed rounds, yet no 5100 is sent, because each recovery counts its
			// retries from zero.
			Assert.DoesNotContain(SlideUnityActivity.Sent, s => s.Contains("5100"));
			Assert.Empty(Engine.Errors);
		}
		finally { server.Dispose(); }
	}

	[Fact]
	public void EmptyPollsAgainAndALeavingRivalIsAWin()
	{
		int port = Play.FreePort();
		using (var server = new Server(port))
		{
			server.Start();
			Begin(port);
			// Sleeps in real time with no rival message yet, so the first polls come back empty
			// and must be repeated.
			Thread.Sleep(2300);
			Engine.Step();
			Rival(port, 0, 0, 3);
			Assert.True(Wait(() => Named("RivalCard(Clone)").Length == 1));
			Assert.False(Play.Sent("endGame"));
			// The rival leaving ends the game with 5005 and the win banner.
			Assert.Equal(0, Post(port, "leave")["errorCode"].AsInt);
			Assert.True(Wait(() => Play.Sent("endGame")));
			Assert.Equal(5005, Play.LastSent("endGame")["errorCode"].AsInt);
			Assert.True(Banner<YouWin>());
			Engine.Step();
			Assert.Contains(Engine.Draws, d => d.Contains("\"Your opponent left the game\""));
			// Closing the dialog closes the host activity.
			Tap("\"Close\"");
			Assert.True(SlideUnityActivity.Closed);
			Assert.Empty(Engine.Errors);
		}
	}

	[Fact]
	public void QuittingFromTheOptionsTellsTheHostAndTheService()
	{
		int port = Play.FreePort();
		using (var server = new Server(port))
		{
			server.Start();
			Begin(port);
			Tap("optionTex");
			Engine.Run(0.5f);
			Tap("quitTex");
			// The confirm dialog stops time; Yes restores it, reports 5101 to the host, and the
			// rival's next read gets 5005, as after a rival leaves.
			Assert.Equal(0, Time.timeScale);
			Assert.Contains(Engine.Draws, d => d.Contains("\"Quit the game?\""));
			Assert.False(Play.Sent("endGame"));
			Tap("\"Yes\"");
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(5101, Play.LastSent("endGame")["errorCode"].AsInt);
			Assert.Equal(5005, Post(port, "read")["errorCode"].AsInt);
			Assert.Empty(Engine.Errors);
		}
	}
}
