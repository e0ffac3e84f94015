// Stand-in for Unity's player loop: scenes, frames, scripts' messages, coroutines, Invoke, input dispatch.
// Engine is this stand-in's own API for the host program (player/): it registers scenes, runs frames and feeds input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal float wakeTime;
		internal Coroutine waitFor;
		internal bool done, stopped;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		/// <summary>
		/// When the call comes due, a method name that is not found is skipped silently here, while
		/// Unity logs an error.
		/// </summary>
		public void Invoke(string method, float delay) { Engine.invokes.Add(new Engine.Pending { owner = this, method = method, time = Time.time + delay }); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method, object arg = null)
		{
			MethodInfo m = Engine.FindMethod(GetType(), method, arg == null ? 0 : 1) ?? Engine.FindMethod(GetType(), method, 0);
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { arg };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), method);
		}
		public void StopCoroutine(string method)
		{
			foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == (object)this && c.methodName == method)) c.done = c.stopped = true;
		}
	}

	public static class Engine
	{
		internal class Pending { public MonoBehaviour owner; public string method; public float time; }

		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static bool makingPrefab, awakeNow = true;
		internal static string pendingScene;
		internal static bool pendingAdditive;

		public static Action<string> Output = Console.WriteLine;
		public static bool Quit;
		public static float FrameTime = 1f / 30;
		public static string ResourcesPath;

		public static void Log(string line) { Output(line); }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Builds objects that stay out of the scene (prefabs): they run no scripts and are not found.
		public static T Prefab<T>(Func<T> build)
		{
			bool was = makingPrefab;
			makingPrefab = true;
			try { return build(); } finally { makingPrefab = was; }
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToList()) Remove(g);
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			pendingScene = null; Quit = false; Time.time = 0; Time.frameCount = 0;
			Input.Reset(); GUI.labels.Clear(); Application.loadedLevelName = null;
			PlayerPrefs.Load();
		}

		public static void LoadScene(string name, bool additive = false)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Log("error: no scene " + name); return; }
			if (!additive)
			{
				foreach (GameObject g in objects.Where(g => !g.transform.root.gameObject.keep).ToList()) Remove(g);
				Application.loadedLevelName = name;
			}
			Log("scene: " + name + (additive ? " (additive)" : ""));
			int first = objects.Count;
			awakeNow = false;
			try { build(); } finally { awakeNow = true; }
			foreach (GameObject g in objects.Skip(first).ToList())
				if (g.transform.parent == null || objects.IndexOf(g.transform.parent.gameObject) < first) AwakeTree(g.transform);
		}

		internal static void AwakeTree(Transform t)
		{
			if (!t.gameObject.activeSelf) return;
			foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Awake(m);
			foreach (Transform child in t) AwakeTree(child);
		}
		internal static void Awake(MonoBehaviour m) { Call(m, "Awake"); }

		static void Remove(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components) c.destroyed = true;
			objects.Remove(g);
			g.transform.SetParentKeepLocal(null);
			foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && !m.destroyed).ToList();
		}

		public static void Step()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Time.frameCount++;
			RunStarts();
			Input.Dispatch();
			Physics2D.Step();
			foreach (MonoBehaviour m in Live().Where(m => m.started)) Call(m, "Update");
			foreach (Pending p in invokes.Where(p => p.time <= Time.time + 1e-4f).ToList())
			{
				invokes.Remove(p);
				if (p.owner && p.owner.gameObject.activeInHierarchy) Invoke(p.owner, FindMethod(p.owner.GetType(), p.method, 0), null);
			}
			foreach (Coroutine c in coroutines.ToList()) if (!c.done && Ready(c)) Resume(c);
			coroutines.RemoveAll(c => c.done);
			RunStarts(); // as in Unity, what this frame created starts before the frame ends
			foreach (Animator a in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList()) a.Tick();
			GUI.labels.Clear();
			foreach (MonoBehaviour m in Live().Where(m => m.started)) Call(m, "OnGUI");
			Input.EndFrame();
			foreach (Object o in destroyQueue.ToList())
			{
				if (o is GameObject) Remove((GameObject)o);
				else if (o is Component && !(o is Transform)) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
			}
			destroyQueue.Clear();
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				LoadScene(s, pendingAdditive);
			}
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour m in Live().Where(m => !m.started)) { m.started = true; Call(m, "Start"); }
		}

		static bool Ready(Coroutine c)
		{
			if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
			if (c.waitFor != null) return c.waitFor.done && !c.waitFor.stopped; // as in Unity, a stopped coroutine leaves its waiters waiting
			return Time.time + 1e-4f >= c.wakeTime;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			c.waitFor = null;
			while (c.stack.Count > 0 && !c.done)
			{
				IEnumerator e = c.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Log("exception: " + ex); c.done = true; return; }
				if (!more) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is WaitForSeconds) { c.wakeTime = Time.time + ((WaitForSeconds)y).seconds; if (((WaitForSeconds)y).seconds <= 0) c.wakeTime = Time.time + FrameTime; }
				else if (y is Coroutine) c.waitFor = (Coroutine)y;
				else if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				else c.wakeTime = Time.time + FrameTime;
				return;
			}
			c.done = true;
		}

		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
				if (m != null) return m;
			}
			return null;
		}

		static void Invoke(MonoBehaviour m, MethodInfo method, object[] args)
		{
			if (method == null) return;
			try
			{
				object r = method.Invoke(m, args);
				if (r is IEnumerator) StartCoroutine(m, (IEnumerator)r, method.Name);
			}
			catch (TargetInvocationException ex) { Log("exception: " + ex.InnerException); }
		}

		internal static void Call(MonoBehaviour m, string method, object arg = null)
		{
			MethodInfo mi = arg == null ? null : FindMethod(m.GetType(), method, 1);
			if (mi != null) Invoke(m, mi, new[] { arg });
			else Invoke(m, FindMethod(m.GetType(), method, 0), new object[0]);
		}

		internal static void Send(GameObject g, string method, object arg)
		{
			if (!g) return;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList()) Call(m, method, arg);
		}
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is always Engine.FrameTime here, 1/30 s unless changed, and time grows by it
		/// each Step, unlike Unity, which measures real frame time.
		/// </summary>
		public static float deltaTime, time;
		public static int frameCount;
	}

	public static class Debug
	{
		/// <summary>
		/// Messages go to Engine.Output with a "log: " prefix rather than to Unity's console.
		/// </summary>
		public static void Log(object message) { Engine.Log("log: " + message); }
		public static void LogWarning(object message) { Engine.Log("warning: " + message); }
		public static void LogError(object message) { Engine.Log("error: " + message); }
	}
}
