// Stand-in for the Unity engine: immediate-mode GUI that records its draw calls as text and answers queued clicks.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIStyle { }

	public static class GUI
	{
		public static Color color = Color.white, contentColor = Color.white;
		static List<string> draws = new List<string>(), last = new List<string>();
		internal static IReadOnlyList<string> LastDraws => last;
		internal static readonly List<Vector2> Clicks = new List<Vector2>();

		internal static void BeginFrame()
		{
			draws = new List<string>();
			color = contentColor = Color.white;
		}

		internal static void EndFrame()
		{
			last = draws;
			Clicks.Clear();
		}

		static void Add(string kind, Rect r, string what)
		{
			draws.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#},{2:0.#},{3:0.#},{4:0.#} {5} a={6:0.00}",
				kind, r.x, r.y, r.width, r.height, what, color.a));
		}

		static string Name(Texture t) => t == null ? "none" : string.IsNullOrEmpty(t.name) ? "texture" : t.name;

		static bool Clicked(Rect r)
		{
			int i = Clicks.FindIndex(r.Contains);
			if (i < 0) return false;
			Clicks.RemoveAt(i);
			return true;
		}

		public static void DrawTexture(Rect r, Texture t) { Add("DrawTexture", r, Name(t)); }
		public static void Label(Rect r, string text) { Add("Label", r, "\"" + text + "\""); }
		/// <summary>
		/// Both style overloads ignore the style here, while Unity draws with it.
		/// </summary>
		public static void Label(Rect r, string text, GUIStyle style) { Label(r, text); }
		public static bool Button(Rect r, string text) { Add("Button", r, "\"" + text + "\""); return Clicked(r); }
		public static bool Button(Rect r, string text, GUIStyle style) => Button(r, text);
	}
}
