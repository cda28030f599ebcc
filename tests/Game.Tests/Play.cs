/*
 * Starts the game the way the host does and reads back what it sent. Settings come from JSON files
 * next to the test binaries. Starting resets the engine and the host activity, uses a per-process
 * prefs file, registers the levels, loads level 0 and runs 0.2 seconds. Sent messages are matched
 * by a "method:" prefix followed by a JSON body.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.taltevan.docc.games;
using SimpleJSON;
using UnityEngine;

// Starts the game the way the host does, from the host's settings files.
static class Play
{
	public static JSONNode Settings(string file)
	{
		return JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file)));
	}

	public static void Start(JSONNode settings)
	{
		Engine.Reset();
		SlideUnityActivity.Reset();
		// The file name is per process, so prefs persist across starts within one run but not
		// between runs.
		Engine.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".playerprefs");
		SlideUnityActivity.Settings = settings.ToString();
		Levels.Register();
		Application.LoadLevel(0);
		Engine.Run(0.2f);
	}

	public static T Find<T>(string path)
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	public static string Text(string path)
	{
		return Find<UnityEngine.UI.Text>(path).text;
	}

	public static bool Sent(string method)
	{
		return SlideUnityActivity.Sent.Any(s => s.StartsWith(method + ":"));
	}

	public static JSONNode LastSent(string method)
	{
		string line = SlideUnityActivity.Sent.Last(s => s.StartsWith(method + ":"));
		// The JSON follows the method name and its colon, hence Substring(method.Length + 1).
		return JSON.Parse(line.Substring(method.Length + 1));
	}

	public static int FreePort()
	{
		// Port 0 lets the OS pick a free port, which is released before returning so the caller
		// can bind it next.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// The settings' service URLs pointed at a service stand-in on this port.
	public static JSONNode AtPort(JSONNode settings, int port)
	{
		return JSON.Parse(settings.ToString().Replace("127.0.0.1:8080", "127.0.0.1:" + port));
	}
}
