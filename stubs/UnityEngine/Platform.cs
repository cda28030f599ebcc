// Stand-in for the Unity engine: PlayerPrefs kept in a key=value file, and AndroidJavaClass calling .NET static methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		internal static void Forget() { prefs = null; }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				if (File.Exists(Engine.PlayerPrefsPath))
					foreach (string line in File.ReadAllLines(Engine.PlayerPrefsPath))
					{
						int i = line.LastIndexOf('=');
						if (i > 0) prefs[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int n) ? n : defaultValue;
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Prefs) lines.Add(kv.Key + "=" + kv.Value);
			File.WriteAllLines(Engine.PlayerPrefsPath, lines);
		}
	}

	public class AndroidJavaClass
	{
		readonly Type type;

		public AndroidJavaClass(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = a.GetType(className)) != null) return;
			throw new Exception("java.lang.ClassNotFoundException: " + className);
		}

		/// <summary>
		/// Picks the first public static .NET method with this name and argument count, ignoring
		/// argument types, where Unity calls a Java method through JNI.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			throw new Exception("java.lang.NoSuchMethodError: " + methodName);
		}
	}
}
