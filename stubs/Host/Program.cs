// Stand-in for the Android app starting the game: loads the settings, builds the levels and runs frames in real time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using com.taltevan.docc.games;
using UnityEngine;

public static class Program
{
	static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
	static volatile bool quit;

	public static int Main(string[] args)
	{
		string path = args.Length > 0 ? args[0] : "coins.json";
		if (!File.Exists(path)) path = Path.Combine(AppContext.BaseDirectory, path);
		if (!File.Exists(path))
		{
			Console.Error.WriteLine("usage: Host SETTINGS.json (no such file: " + path + ")");
			return 1;
		}
		SlideUnityActivity.Settings = File.ReadAllText(path);
		Engine.PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "host.playerprefs");
		Action close = SlideUnityActivity.Close;
		SlideUnityActivity.Close = () => { close(); quit = true; };
		Levels.Register();
		Application.LoadLevel(0);
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line.Trim());
			lines.Add("quit");
		}) { IsBackground = true }.Start();

		IEnumerator<bool> command = null;
		Stopwatch clock = Stopwatch.StartNew();
		for (long frame = 1; !quit; frame++)
		{
			while (command == null && lines.TryTake(out string line))
			{
				if (line == "quit") { quit = true; break; }
				command = Commands.Run(line).GetEnumerator();
				if (!Next(command)) command = null;
			}
			if (quit) break;
			Engine.Step();
			if (command != null && !Next(command)) command = null;
			int sleep = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		// Unity saves PlayerPrefs when the application quits.
		PlayerPrefs.Save();
		return 0;
	}

	static bool Next(IEnumerator<bool> command)
	{
		try { return command.MoveNext(); }
		catch (Exception e) { Engine.Output("command failed: " + e.Message); return false; }
	}
}
