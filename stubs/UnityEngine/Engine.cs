// Stand-in for the Unity engine: the frame loop, levels and script calls that the host and tests drive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		public static Action<string> Output = Console.WriteLine;
		public static readonly List<string> Errors = new List<string>();
		public static string PlayerPrefsPath = "playerprefs.txt";

		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<(MonoBehaviour b, string m, float at)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static Touch[] touches = new Touch[0];
		internal static Vector3 acceleration = new Vector3(0, 0, -1);
		internal static int frame, pendingLevel = -1;
		internal static bool building;
		static readonly Dictionary<int, (string name, Action build)> levels = new Dictionary<int, (string, Action)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static float fixedTime;

		public static IEnumerable<GameObject> Objects => scene.ToArray();
		public static IReadOnlyList<string> Draws => GUI.LastDraws;
		public static void SetTouches(params Touch[] t) { touches = t; }
		public static void SetAcceleration(Vector3 a) { acceleration = a; }
		public static void Click(float x, float y) { GUI.Clicks.Add(new Vector2(x, y)); }
		public static void AddLevel(int index, string name, Action build) { levels[index] = (name, build); }
		internal static int LevelIndex(string name) => levels.Where(l => l.Value.name == name).Select(l => l.Key).DefaultIfEmpty(-1).First();

		public static GameObject MakePrefab(GameObject go)
		{
			go.transform.parent = null;
			foreach (GameObject g in Tree(go)) { g.isPrefab = true; scene.Remove(g); }
			return go;
		}

		static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / FrameTime - 0.001); i > 0; i--) Step();
		}

		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; ; t += FrameTime)
			{
				if (condition()) return true;
				if (t >= maxSeconds) return false;
				Step();
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in scene.ToList()) Kill(g);
			scene.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear(); levels.Clear(); Errors.Clear();
			frame = 0; pendingLevel = -1; building = false; fixedTime = 0;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0; Time.timeScale = 1;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			touches = new Touch[0]; acceleration = new Vector3(0, 0, -1);
			GUI.Clicks.Clear(); GUI.BeginFrame(); GUI.EndFrame();
			PlayerPrefs.Forget();
		}

		public static void Step()
		{
			frame++;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameTime;
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && b.enabled && Alive(b)) { b.started = true; Message(b, "Start"); }
			float dt = Time.deltaTime;
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			Each("Update");
			foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (Alive(i.b))
				{
					MethodInfo m = Method(i.b.GetType(), i.m, false);
					if (m != null) Call(i.b, m, null);
					else Output("Trying to Invoke method: " + i.b.GetType().Name + "." + i.m + " couldn't be called.");
				}
			}
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !Alive(c.owner)) coroutines.Remove(c);
				else if (c.Ready()) c.Run();
			}
			GUI.BeginFrame();
			Each("OnGUI");
			GUI.EndFrame();
			// Queued components are dropped here without any OnDisable or OnDestroy message, and a
			// queued Transform is skipped silently, while Unity logs an error for a Transform and
			// leaves it in place.
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject g) Kill(g);
				else if (o is Component k && !(k is Transform)) { k.destroyed = true; k.gameObject.components.Remove(k); }
			}
			destroyQueue.Clear();
			if (pendingLevel >= 0) Load();
		}

		static void Load()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			if (!levels.TryGetValue(index, out var level))
			{
				Output("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in scene.ToList()) if (g.transform._parent == null && !g.keep) Kill(g);
			var survivors = scene.ToList();
			building = true;
			try { level.build(); }
			catch (Exception e) { Report(e); }
			finally { building = false; }
			Application.loadedLevel = index;
			Application.loadedLevelName = level.name;
			foreach (GameObject g in scene.ToList()) WakeTree(g, false);
			foreach (GameObject g in survivors) if (!g.destroyed) g.CallOnComponents("OnLevelWasLoaded", index);
		}

		/// <summary>
		/// Destroying an object here only marks it, its components and its children as destroyed;
		/// unlike Unity, no OnDisable or OnDestroy message is sent to them.
		/// </summary>
		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform.children.ToList()) Kill(t.gameObject);
			g.transform.parent = null;
			scene.Remove(g);
		}

		static bool Alive(MonoBehaviour b) => b != null && b.gameObject.activeInHierarchy;

		static List<MonoBehaviour> Behaviours() => scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Behaviours()) if (b.started && b.enabled && Alive(b)) Message(b, method);
		}

		static void Message(MonoBehaviour b, string method)
		{
			MethodInfo m = Method(b.GetType(), method, false);
			if (m != null) Call(b, m, null);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (building || b.awoken || b.destroyed || b.gameObject.isPrefab || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Message(b, "Awake");
		}

		internal static void WakeTree(GameObject g, bool children = true)
		{
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Wake(b);
			if (children) foreach (Transform t in g.transform.children.ToList()) WakeTree(t.gameObject);
		}

		internal static MethodInfo Method(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).ToList();
				if (all.Count > 0) m = all.FirstOrDefault(x => x.GetParameters().Length == (hasArg ? 1 : 0)) ?? all[0];
			}
			return methods[(type, name, hasArg)] = m;
		}

		internal static void Call(object target, MethodInfo m, object arg)
		{
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (Exception e) { Report(e); }
		}

		internal static void Report(Exception e)
		{
			string at = e.StackTrace?.Split('\n')[0].Trim();
			string line = "Exception: " + e.GetType().Name + ": " + e.Message + (at != null ? " " + at : "");
			Errors.Add(line);
			Output(line);
		}
	}
}
