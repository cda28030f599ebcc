// Stand-in for the Android app's Java activity (com.taltevan.docc.games.SlideUnityActivity) that AndroidInterface calls.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace com.taltevan.docc.games
{
	public static class SlideUnityActivity
	{
		public static string Settings = "{}";
		public static int Coins;
		public static bool Closed;
		public static readonly List<string> Sent = new List<string>();
		public static Action Close = DefaultClose;
		static bool credentialsSent;

		public static void Reset()
		{
			Settings = "{}";
			Coins = 0;
			Closed = credentialsSent = false;
			Sent.Clear();
			Close = DefaultClose;
		}

		static void DefaultClose()
		{
			Closed = true;
			Engine.Output("closeGame");
		}

		static void Got(string method, string json)
		{
			Sent.Add(method + ": " + json);
			Engine.Output(method + ": " + json);
		}

		public static void sendInitialCredentials()
		{
			Got("sendInitialCredentials", "");
			if (credentialsSent) return;
			credentialsSent = true;
			GameObject.Find("NetHelper").SendMessage("SetInitialCredentials", Settings);
		}

		public static void endCoinsGame(string json)
		{
			Got("endCoinsGame", json);
			Coins += SimpleJSON.JSON.Parse(json)["score"].AsInt;
			SimpleJSON.JSONNode settings = SimpleJSON.JSON.Parse(Settings);
			settings["numberOfLives"].AsInt = Math.Max(0, settings["numberOfLives"].AsInt - 1);
			Settings = settings.ToString();
			Engine.Output("host: coins " + Coins + ", lives " + settings["numberOfLives"].AsInt);
			// The singleton is the AndroidInterface that keeps the end-game callback.
			SingletonMonoBehaviour<AndroidInterface>.Instance.gameObject.SendMessage("SetCoinsGameParameters", Settings);
		}

		public static void endChallengeGame(string json)
		{
			Got("endChallengeGame", json);
		}

		public static void endGame(string json)
		{
			Got("endGame", json);
			if (SimpleJSON.JSON.Parse(json)["errorCode"].AsInt != 5101) return;
			SimpleJSON.JSONNode settings = SimpleJSON.JSON.Parse(Settings);
			SimpleJSON.JSONClass leave = new SimpleJSON.JSONClass();
			leave["gameSessionId"] = settings["gameSessionId"];
			leave["clientHash"] = settings["clientHash"];
			try
			{
				using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(3) })
					http.PostAsync((string)settings["leaveURL"], new StringContent(leave.ToString(), Encoding.UTF8)).Wait();
				Engine.Output("host: left the session " + leave.ToString());
			}
			catch (Exception e)
			{
				Engine.Output("host: leave failed: " + e.GetBaseException().Message);
			}
		}

		public static void closeGame()
		{
			Got("closeGame", "");
			Close();
		}
	}
}
