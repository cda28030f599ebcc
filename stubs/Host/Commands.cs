// Stand-in for the phone's screen and sensors: the host console's commands as touches, tilts and clicks, frame by frame.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
	// Runs one command line; each yield is one frame the caller steps with the input set.
	public static IEnumerable<bool> Run(string line)
	{
		string[] a = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) yield break;
		float F(int i, float d = 0) => a.Length > i ? float.Parse(a[i], CultureInfo.InvariantCulture) : d;
		switch (a[0])
		{
			case "swipe":
				foreach (bool f in SwipeFrames(F(1), F(2), F(3, 0.25f))) yield return f;
				break;
			case "touch":
				foreach (bool f in TouchFrames(F(1), F(2))) yield return f;
				break;
			case "wait":
				for (int i = Frames(F(1)); i > 0; i--) yield return true;
				break;
			case "tilt":
				Engine.SetAcceleration(new Vector3(F(1), F(2), F(3)));
				break;
			case "tap":
				Engine.Click(F(1), F(2));
				break;
			case "click":
				string path = line.Substring(line.IndexOf(' ') + 1).Trim();
				GameObject g = GameObject.Find(path);
				Button b = g != null ? g.GetComponent<Button>() : null;
				if (b == null) Engine.Output("click: no active button " + path);
				else b.onClick.Invoke();
				break;
			case "show":
				Engine.Output(Show());
				break;
			default:
				Engine.Output("unknown command: " + line);
				break;
		}
	}

	public static int Frames(float seconds) => Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));

	// The card in hand: the newest active card on layer 8 whose script is still enabled (not thrown).
	public static GameObject CurrentCard() =>
		Engine.Objects.LastOrDefault(g => g.activeInHierarchy && g.layer == 8 && g.GetComponent<Card>() != null && g.GetComponent<Card>().enabled);

	// Touch down on the card, drag (dx, dy) pixels over the seconds with one Moved touch per frame, lift.
	public static IEnumerable<bool> SwipeFrames(float dx, float dy, float seconds = 0.25f)
	{
		GameObject card = CurrentCard();
		if (card == null || Camera.main == null)
		{
			Engine.Output("swipe: no card to throw");
			yield break;
		}
		Vector3 s = Camera.main.WorldToScreenPoint(card.transform.position);
		Vector2 start = new Vector2(s.x, s.y), step = new Vector2(dx, dy) / Frames(seconds);
		Engine.SetTouches(new Touch { position = start, phase = TouchPhase.Began, deltaTime = Engine.FrameTime });
		yield return true;
		for (int i = 1; i <= Frames(seconds); i++)
		{
			Engine.SetTouches(new Touch { position = start + step * i, deltaPosition = step, deltaTime = Engine.FrameTime, phase = TouchPhase.Moved });
			yield return true;
		}
		Engine.SetTouches(new Touch { position = start + new Vector2(dx, dy), deltaTime = Engine.FrameTime, phase = TouchPhase.Ended });
		yield return true;
		Engine.SetTouches();
	}

	public static IEnumerable<bool> TouchFrames(float x, float y)
	{
		Engine.SetTouches(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began, deltaTime = Engine.FrameTime });
		yield return true;
		Engine.SetTouches();
	}

	// For tests: the same gestures, stepping the frames here.
	public static void Swipe(float dx, float dy, float seconds = 0.25f) => Step(SwipeFrames(dx, dy, seconds));
	public static void Touch(float x, float y) => Step(TouchFrames(x, y));
	public static void Do(string line) => Step(Run(line));
	static void Step(IEnumerable<bool> frames) { foreach (bool f in frames) Engine.Step(); }

	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("level " + Application.loadedLevel + " " + Application.loadedLevelName);
		foreach (GameObject g in Engine.Objects.Where(o => o.transform.parent == null && o.activeInHierarchy)) Tree(sb, g.transform, "  ");
		foreach (GameObject g in Engine.Objects.Where(o => o.activeInHierarchy))
		{
			Text t = g.GetComponent<Text>();
			if (t != null && t.enabled) sb.AppendLine("text " + Path(g.transform) + " \"" + t.text + "\"");
			TextMesh m = g.GetComponent<TextMesh>();
			Renderer r = g.GetComponent<Renderer>();
			if (m != null && (r == null || r.enabled)) sb.AppendLine("mesh " + Path(g.transform) + " \"" + m.text + "\"");
		}
		foreach (string d in Engine.Draws) sb.AppendLine("draw " + d);
		IEnumerable<string> playing = Engine.Objects.Where(o => o.activeInHierarchy && o.audio != null && o.audio.isPlaying).Select(o => o.name);
		sb.Append("playing: " + string.Join(", ", playing));
		return sb.ToString();
	}

	static void Tree(StringBuilder sb, Transform t, string indent)
	{
		sb.AppendLine(indent + t.name + (t.gameObject.layer == 8 ? " (card at " + t.position + ")" : ""));
		foreach (Transform c in t) if (c.gameObject.activeInHierarchy) Tree(sb, c, indent + "  ");
	}

	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
