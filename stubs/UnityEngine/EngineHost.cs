// Stands in for the Unity engine: the frame loop (lifecycle messages, coroutines, Invoke, deferred Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>What the host (start/, tests) drives in place of the Unity player.</summary>
	public static class EngineHost
	{
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; set; }

		public static void RegisterScene(string name, Action build) { Engine.sceneBuilders[name] = build; }

		/// <summary>The scene the player opens at launch, built before the first frame (what it loads comes in frame 1, before Start).</summary>
		public static void LoadFirstScene(string name) { Action build; Engine.sceneBuilders.TryGetValue(name, out build); Engine.Build(build); }

		/// <summary>A prefab as the scene refers to it: an asset, live only in its copies; every GameObject made in build belongs to it.</summary>
		public static GameObject Prefab(string name, Action<GameObject> build = null)
		{
			bool outer = Engine.creatingAsset;
			Engine.creatingAsset = true;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { Engine.creatingAsset = outer; }
		}

		/// <summary>A blank asset of a type (a sprite, material, sound, ...): missing art as the scene refers to it.</summary>
		public static T Placeholder<T>(string name) where T : Object { return (T)Resources.Placeholder(typeof(T), name); }

		/// <summary>A certificate WWW takes as a trusted root (a local server's self-signed one), beside the system's.</summary>
		public static void TrustCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate) { WWW.Trust(certificate); }

		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

		/// <summary>
		/// Done is checked before every frame and the timeout is in game time, so a 1-second
		/// timeout at the default step runs about 30 frames before giving false.
		/// </summary>
		public static bool RunUntil(Func<bool> done, float timeoutSeconds, float deltaTime = 1f / 30f)
		{
			float start = Time.time;
			while (!done())
			{
				if (Time.time - start >= timeoutSeconds) return false;
				Engine.Frame(deltaTime);
			}
			return true;
		}

		public static string PersistentDataPath { get; set; }

		// The player is Android; a test may play the editor (WindowsEditor, with its project's Assets folder as
		// dataPath), where the game's data tools run.
		public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
		public static string DataPath { get; set; }

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Reset()
		{
			foreach (var go in Engine.LiveObjects()) if (go.transform.m_Parent == null) Engine.DestroyNow(go);
			Engine.Clear();
			Engine.sceneBuilders.Clear();
			Exceptions.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			Platform = RuntimePlatform.Android;
			DataPath = null;
			Time.Reset();
			Random.Reset();
			PlayerPrefs.Unload();
		}
	}

	internal static class Engine
	{
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static bool creatingAsset;
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
		static readonly List<(MonoBehaviour owner, string method, float at)> s_Invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, int frame)> s_SceneLoads = new List<(string, LoadSceneMode, AsyncOperation, int)>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static int s_Loading;
		static readonly List<GameObject> s_Pending = new List<GameObject>();

		internal static void Clear()
		{
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Invokes.Clear();
			s_SceneLoads.Clear(); s_Pending.Clear(); s_Loading = 0;
		}

		// A copy made by Instantiate comes with its scripts: they start and update like added ones.
		internal static void Register(GameObject go)
		{
			if (go.m_IsAsset) return;
			s_Objects.Add(go);
			foreach (var c in go.m_Components) if (c is MonoBehaviour b) s_Behaviours.Add(b);
		}
		internal static List<GameObject> LiveObjects() { return s_Objects.FindAll(go => !go.m_Destroyed); }

		internal static List<Object> FindLive(Type type)
		{
			var list = new List<Object>();
			foreach (var go in s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (var c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list;
		}

		// ---- lifecycle ----
		internal static MethodInfo FindMessageMethod(Type type, string name, object arg)
		{
			// Cached per type, name and whether an argument is given; a method whose parameter
			// count matches wins, otherwise any same-named method with at most one parameter,
			// searched up to MonoBehaviour.
			var key = (type, name, arg != null);
			if (s_Methods.TryGetValue(key, out var found)) return found;
			MethodInfo any = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n > 1) continue;
					if (n == (arg != null ? 1 : 0)) { found = m; break; }
					if (any == null) any = m;
				}
			return s_Methods[key] = found ?? any;
		}

		internal static object Call(MonoBehaviour b, string name, object arg = null)
		{
			var m = FindMessageMethod(b.GetType(), name, arg);
			return m == null ? null : Invoke(b, m, arg);
		}

		internal static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Report(e);
				return null;
			}
		}

		/// <summary>
		/// Unity only logs such an exception; here it is also kept in EngineHost.Exceptions for the
		/// host to inspect.
		/// </summary>
		internal static void Report(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Debug.LogException(e);
		}

		static bool Live(MonoBehaviour b) { return !b.m_Destroyed && !b.m_GameObject.m_IsAsset && b.m_GameObject.activeInHierarchy; }

		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour b)
			{
				s_Behaviours.Add(b);
				Refresh(b);
			}
		}

		internal static void OnEnabledChanged(Behaviour b) { if (b is MonoBehaviour mb) Refresh(mb); }

		internal static void Refresh(GameObject go)
		{
			foreach (var g in go.GetTree())
				foreach (var c in g.m_Components.ToArray())
					if (c is MonoBehaviour b) Refresh(b);
		}

		static void Refresh(MonoBehaviour b)
		{
			if (b.m_Destroyed || b.m_GameObject == null || b.m_GameObject.m_IsAsset) return;
			// While a scene builder runs, the object is queued and Build refreshes it once the
			// outermost builder returns.
			if (s_Loading > 0) { if (!s_Pending.Contains(b.m_GameObject)) s_Pending.Add(b.m_GameObject); return; }
			bool live = Live(b);
			if (live && !b.m_Awoken)
			{
				b.m_Awoken = true;
				Call(b, "Awake");
				if (b.m_Destroyed) return;
				live = Live(b);
			}
			bool on = live && b.enabled;
			if (on && !b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = true;
				Call(b, "OnEnable");
			}
			else if (!on && b.m_OnEnableCalled)
			{
				b.m_OnEnableCalled = false;
				Call(b, "OnDisable");
			}
			if (!live) StopWhere(c => c.m_Owner == b);
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj is GameObject || obj is Component) s_Destroys.Add((obj, Time.time + t));
			else obj.m_Destroyed = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				// All OnDisable calls across the tree run before any OnDestroy, and only then is
				// the tree detached and marked destroyed.
				var tree = go.GetTree();
				foreach (var g in tree)
					foreach (var c in g.m_Components.ToArray())
						if (c is MonoBehaviour b && b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
				foreach (var g in tree)
					foreach (var c in g.m_Components.ToArray())
						if (c is MonoBehaviour b && b.m_Awoken) { b.m_Awoken = false; Call(b, "OnDestroy"); }
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				foreach (var g in tree)
				{
					g.m_Destroyed = true;
					foreach (var c in g.m_Components) Forget(c);
				}
				s_Objects.RemoveAll(g => g.m_Destroyed);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here; Unity also refuses but logs an
				// error.
				if (c is Transform) return;
				if (c is MonoBehaviour b)
				{
					if (b.m_OnEnableCalled) { b.m_OnEnableCalled = false; Call(b, "OnDisable"); }
					if (b.m_Awoken) { b.m_Awoken = false; Call(b, "OnDestroy"); }
				}
				c.m_GameObject?.m_Components.Remove(c);
				Forget(c);
			}
			else obj.m_Destroyed = true;
		}

		static void Forget(Component c)
		{
			c.m_Destroyed = true;
			if (c is MonoBehaviour b)
			{
				s_Behaviours.Remove(b);
				StopWhere(co => co.m_Owner == b);
				s_Invokes.RemoveAll(i => i.owner == b);
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			StopWhere(c => c.m_Owner == owner && c.m_MethodName == methodName);
		}

		static void StopWhere(Predicate<Coroutine> match)
		{
			foreach (var co in s_Coroutines.FindAll(match))
			{
				s_Coroutines.Remove(co);
				Finish(co);
			}
		}

		static void Finish(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			co.m_Stack.Clear();
			foreach (var w in co.m_Waiters.ToArray()) if (!w.m_Done && w.m_Wait == co) Step(w);
		}

		static void Step(Coroutine co)
		{
			co.m_Wait = null;
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { s_Coroutines.Remove(co); Finish(co); return; }
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Report(e);
					s_Coroutines.Remove(co);
					Finish(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved) { co.m_Stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { co.m_Stack.Push(inner); continue; }
				// A null yield is stored as the coroutine itself; Ready skips the
				// wait-on-coroutine branch for it (c != co) and resumes it next frame.
				co.m_Wait = y ?? co;
				co.m_WaitFrame = Time.frameCount;
				// Coroutines resume in the order they yielded (one started by another yields first, so it resumes first).
				s_Coroutines.Remove(co);
				s_Coroutines.Add(co);
				if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
				else if (y is Coroutine other && !other.m_Done) other.m_Waiters.Add(co);
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.m_Wait;
			if (co.m_WaitFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil;
			if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return false;
			if (w is Coroutine c && c != co) return c.m_Done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is WWW www) return www.isDone;
			return true;
		}

		static void ResumeAll(Func<Coroutine, bool> ready)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (!co.m_Done && ready(co)) Step(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time) { s_Invokes.Add((owner, method, Time.time + time)); }
		internal static void CancelInvokes(MonoBehaviour owner, string method) { s_Invokes.RemoveAll(i => i.owner == owner && i.method == method); }

		// ---- scenes ----
		internal static AsyncOperation LoadScene(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			s_SceneLoads.Add((name, mode, op, Time.frameCount));
			return op;
		}

		static void ProcessSceneLoads()
		{
			while (s_SceneLoads.Count > 0)
			{
				var load = s_SceneLoads[0];
				// A load asked for in frame N runs at the start of frame N+1; with
				// allowSceneActivation false it stays at 0.9 and holds back every later load in
				// the queue.
				if (load.frame >= Time.frameCount) return;
				load.op.m_Progress = 0.9f;
				if (!load.op.allowSceneActivation) return;
				s_SceneLoads.RemoveAt(0);
				if (load.mode == LoadSceneMode.Single)
					foreach (var go in LiveObjects())
						if (go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
				Action build;
				sceneBuilders.TryGetValue(load.name, out build);
				Build(build);
				load.op.Finish();
			}
		}

		/// <summary>Runs a builder as a scene load does: Awake/OnEnable come after every object of the scene is set up.</summary>
		internal static void Build(Action build)
		{
			if (build == null) return;
			s_Loading++;
			try { build(); }
			finally { s_Loading--; }
			if (s_Loading > 0) return;
			var pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (var go in pending) if (!go.m_Destroyed) Refresh(go);
		}

		// ---- the frame ----
		internal static void Frame(float deltaTime)
		{
			// While a request is on the wire, game time keeps pace with the clock, so the game's own timeouts mean what they say.
			if (WWW.s_InFlight > 0) System.Threading.Thread.Sleep((int)(deltaTime * 1000f));
			Time.Advance(deltaTime);
			WWW.Latch();
			ProcessSceneLoads();
			// WaitForFixedUpdate resumes once per frame here; Unity resumes it after each fixed
			// step, which may run zero or several times in a frame.
			ResumeAll(co => co.m_Wait is WaitForFixedUpdate && co.m_WaitFrame < Time.frameCount);
			foreach (var b in s_Behaviours.ToArray())
				if (!b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed)
				{
					b.m_Started = true;
					if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, null);
				}
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed) Call(b, "Update");
			foreach (var inv in s_Invokes.ToArray())
				if (inv.at <= Time.time && s_Invokes.Remove(inv) && !inv.owner.m_Destroyed) Call(inv.owner, inv.method);
			ResumeAll(Ready);
			foreach (var b in s_Behaviours.ToArray())
				if (b.m_Started && b.m_OnEnableCalled && !b.m_Destroyed) Call(b, "LateUpdate");
			ResumeAll(co => co.m_Wait is WaitForEndOfFrame);
			foreach (var d in s_Destroys.ToArray())
				if (d.at <= Time.time && s_Destroys.Remove(d)) DestroyNow(d.obj);
		}
	}
}
