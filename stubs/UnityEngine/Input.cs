// Stand-in for the Unity engine: input, time, screen, application and debug log.
using System;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches => (Touch[])Engine.touches.Clone();
		public static Vector3 acceleration => Engine.acceleration;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
		/// <summary>
		/// This is fixed at 0.02 and read-only here, while in Unity it can be set.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 720 by 1280 here, while Unity reports the real display.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public enum SystemLanguage { English, Spanish, Portuguese, Italian }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void LoadLevel(string name)
		{
			int i = Engine.LevelIndex(name);
			if (i < 0) Engine.Output("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Engine.pendingLevel = i;
		}
		public static SystemLanguage systemLanguage
		{
			get
			{
				string l = Environment.GetEnvironmentVariable("LANG") ?? "";
				return l.StartsWith("es") ? SystemLanguage.Spanish : l.StartsWith("pt") ? SystemLanguage.Portuguese
					: l.StartsWith("it") ? SystemLanguage.Italian : SystemLanguage.English;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
	}
}
