// Stand-in for the Unity engine: objects, game objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;
		public string name
		{
			get { return this is Component c ? c.gameObject.name : _name; }
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object o) { if (o != null) Engine.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.scene.Where(g => g.activeInHierarchy && !g.destroyed)
				.SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().Where(o => o != null).ToArray();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copies = new List<GameObject>();
			Clone(root, map, copies);
			foreach (Object o in map.Values)
			{
				for (Type t = o.GetType(); t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object n)) f.SetValue(o, n);
				if (o is Transform tr)
				{
					tr.children = new List<Transform>();
					if (tr.gameObject == map[root]) tr._parent = null; else tr._parent.children.Add(tr);
				}
			}
			Transform rt = root.transform, ct = ((GameObject)map[root]).transform;
			Quaternion turn = rotation * Quaternion.Inverse(rt.rotation);
			foreach (GameObject g in copies)
			{
				g.transform.position = position + turn * (g.transform.position - rt.position);
				g.transform.rotation = turn * g.transform.rotation;
			}
			ct.gameObject.name += "(Clone)";
			foreach (GameObject g in copies) foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Engine.Wake(b);
			return map[original];
		}

		static void Clone(GameObject g, Dictionary<Object, Object> map, List<GameObject> copies)
		{
			var c = (GameObject)g.MemberwiseClone();
			c.components = new List<Component>();
			c.keep = c.isPrefab = false;
			Engine.scene.Add(c);
			copies.Add(c);
			map[g] = c;
			foreach (Component k in g.components)
			{
				var kc = (Component)k.MemberwiseClone();
				// As Unity serializes only public fields, a game script's private fields start from their initial values.
				object fresh = null;
				for (Type t = k.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(kc, f.GetValue(fresh ??= Activator.CreateInstance(k.GetType())));
				if (kc is MonoBehaviour b) b.awoken = b.started = false;
				c.components.Add(kc);
				map[k] = kc;
			}
			foreach (Transform ch in g.transform.children) Clone(ch.gameObject, map, copies);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, isPrefab;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.scene.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only switching an object on reaches the engine here, and switching it off sends no
		/// OnDisable to its behaviours, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.WakeTree(this);
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.Wake(b);
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();

		public static GameObject Find(string name)
		{
			GameObject g;
			if (name.Contains('/'))
			{
				string[] p = name.TrimStart('/').Split('/', 2);
				Transform t = Engine.scene.FirstOrDefault(o => o.transform._parent == null && o.name == p[0] && o.activeSelf)?.transform.Find(p[1]);
				g = t?.gameObject;
			}
			else g = Engine.scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
			return g != null && g.activeInHierarchy ? g : null;
		}

		public void SendMessage(string method, object arg = null)
		{
			if (!CallOnComponents(method, arg)) Engine.Output("SendMessage " + method + " has no receiver!");
		}

		internal bool CallOnComponents(string method, object arg)
		{
			bool any = false;
			if (!activeInHierarchy) return false;
			foreach (Component c in components.ToList())
			{
				MethodInfo m = Engine.Method(c.GetType(), method, arg != null);
				if (m == null || c.destroyed) continue;
				any = true;
				Engine.Call(c, m, arg);
			}
			return any;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Collider collider => gameObject.collider;
		public AudioSource audio => gameObject.audio;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public void SendMessage(string method, object arg = null) => gameObject.SendMessage(method, arg);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		/// <summary>
		/// Position, rotation and scale are plain world values with no link to the parent, so
		/// moving, turning or scaling a parent leaves its children where they are, unlike Unity,
		/// where children follow their parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward => rotation * Vector3.forward;
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string n in path.Split('/'))
				if ((t = t?.children.FirstOrDefault(c => c.name == n)) == null) return null;
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
		public void LookAt(Transform target) { LookAt(target.position); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only stores the flag, whereas Unity also calls OnEnable or OnDisable on
		/// the behaviour.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string method, float seconds) { Engine.invokes.Add((this, method, Time.time + seconds)); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.b == this); }
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			if (gameObject.activeInHierarchy) { c.Run(); if (!c.done) Engine.coroutines.Add(c); }
			else { c.done = true; Engine.Output("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); }
			return c;
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		float until;
		int frame;

		internal bool Ready() =>
			Engine.frame > frame && (wait is WaitForSeconds ? Time.time >= until : wait is WWW w ? w.isDone : wait is Coroutine c ? c.done : true);

		internal void Run()
		{
			try
			{
				while (stack.Count > 0)
				{
					IEnumerator e = stack.Peek();
					if (!e.MoveNext()) { stack.Pop(); continue; }
					if (e.Current is IEnumerator n) { stack.Push(n); continue; }
					wait = e.Current;
					frame = Engine.frame;
					if (wait is WaitForSeconds s) until = Time.time + s.seconds;
					return;
				}
			}
			catch (Exception x) { Engine.Report(x); }
			done = true;
		}
	}
}
