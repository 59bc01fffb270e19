// Stand-in for the Unity engine's player loop: the host's handle on levels, steps, input and prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Invocation { public MonoBehaviour target; public string method; public double due; public float rate; }

		internal static double time, levelLoadTime;
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static object pendingLevel;
		static bool inStep, loading;
		static Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string prefsFile;

		public static Touch[] Touches = new Touch[0];
		public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>(), KeysHeld = new HashSet<KeyCode>();
		public static bool QuitRequested;
		static double realTime;
		public static float RealTime { get { return (float) realTime; } set { realTime = value; } }
		public static Action<string> Log = s => Console.Error.WriteLine(s);
		// Exceptions thrown by scripts: logged and kept, and the loop goes on, as in Unity.
		public static List<Exception> Exceptions = new List<Exception>();

		static Host() {
			// Formatting and parsing follow the invariant culture on every thread here, whatever
			// the system locale, which Unity does not force.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		public static string PrefsFile {
			get { return prefsFile; }
			set { prefsFile = value; PlayerPrefs.Load(value); }
		}

		public static void RegisterLevel(int index, string name, Action build) {
			levels[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static void LoadLevel(int index) {
			KeyValuePair<string, Action> level;
			if (!levels.TryGetValue(index, out level)) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad) DestroyTree(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = level.Key;
			levelLoadTime = time;
			bool wasLoading = loading;
			loading = true;
			try { level.Value(); } finally { loading = wasLoading; }
		}
		public static void LoadLevel(string name) {
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> level in levels)
				if (level.Value.Key == name) { LoadLevel(level.Key); return; }
			Debug.LogError("Level '" + name + "' couldn't be loaded");
		}

		// Marks a hierarchy as a prefab: not in the scene, only there to be instantiated.
		public static GameObject Prefab(GameObject root) {
			foreach (Component t in root.GetComponentsInChildren(typeof(Transform), true)) {
				t.gameObject.isPrefab = true;
				GameObject.all.Remove(t.gameObject);
				invokes.RemoveAll(i => i.target.gameObject == t.gameObject);
			}
			return root;
		}

		// One step of Time.fixedDeltaTime scaled by Time.timeScale.
		public static void Step() {
			// Each step is one frame with exactly one fixed update, so Time.deltaTime always
			// equals the scaled fixed step; Unity runs zero or more fixed updates per frame and
			// takes deltaTime from the elapsed frame time.
			float dt = Time.fixedDeltaTime * Time.timeScale;
			time += dt;
			realTime += Time.fixedDeltaTime;
			Time.deltaTime = dt;
			inStep = true;
			try {
				foreach (GameObject go in GameObject.all.ToArray()) Activated(go);
				foreach (MonoBehaviour mb in Running()) if (!mb.started && mb.enableCalled) { mb.started = true; Run(mb, "Start"); }
				if (dt > 0f) {
					// As in Unity, no fixed step while the time is stopped.
					RunAll("FixedUpdate");
					Physics.Simulate(dt);
				}
				RunAll("Update");
				RunAll("LateUpdate");
				foreach (GameObject go in GameObject.all.ToArray())
					if (go.isActive && !go.destroyed) foreach (Component c in go.components.ToArray()) c.EngineStep(dt);
				RunInvokes();
				RunDestroys();
				if (pendingLevel != null) {
					object level = pendingLevel;
					pendingLevel = null;
					if (level is int) LoadLevel((int) level); else LoadLevel((string) level);
				}
			} finally {
				inStep = false;
				Touches = new Touch[0];
				KeysDown.Clear();
			}
		}

		// Destroys everything and starts afresh (for tests).
		public static void Reset() {
			foreach (GameObject go in GameObject.all) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			GameObject.all.Clear();
			invokes.Clear();
			destroys.Clear();
			levels.Clear();
			Exceptions.Clear();
			pendingLevel = null;
			time = levelLoadTime = 0;
			realTime = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.deltaTime = 0f;
			Touches = new Touch[0];
			KeysDown.Clear();
			KeysHeld.Clear();
			QuitRequested = false;
			prefsFile = null;
			PlayerPrefs.DeleteAll();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Random.seed = 0;
		}

		// The scripts that run: enabled, on active objects, awoken (enableCalled says all three).
		static List<MonoBehaviour> Running() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.all)
				foreach (Component c in go.components) if (c is MonoBehaviour && ((MonoBehaviour) c).enableCalled) list.Add((MonoBehaviour) c);
			return list;
		}
		static void RunAll(string name) {
			foreach (MonoBehaviour mb in Running()) if (mb.started && mb.enableCalled) Run(mb, name);
		}

		// Awake (once, on an active object) and OnEnable (when enabled); inside a step only, else at the next one.
		internal static void Activated(GameObject go) {
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Activated((MonoBehaviour) c);
		}
		internal static void Activated(MonoBehaviour mb) {
			GameObject go = mb.gameObject;
			// Outside a step, or while a level is being built, Awake and OnEnable wait for the
			// activation pass at the start of the next step, instead of running at once as in
			// Unity.
			if (!inStep || loading || !go.isActive || go.isPrefab || go.destroyed || mb.destroyed) return;
			if (!mb.awoken) { mb.awoken = true; Run(mb, "Awake"); }
			if (mb.isEnabled && !mb.enableCalled && go.isActive && !mb.destroyed) { mb.enableCalled = true; Run(mb, "OnEnable"); }
		}
		internal static void Deactivated(GameObject go) {
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Disabled((MonoBehaviour) c);
		}
		internal static void Disabled(MonoBehaviour mb) {
			if (mb.enableCalled) { mb.enableCalled = false; Run(mb, "OnDisable"); }
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate) {
			invokes.Add(new Invocation { target = target, method = method, due = time + delay, rate = rate });
		}

		static void RunInvokes() {
			List<Invocation> due = invokes.FindAll(i => i.due <= time + 1e-6);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Invocation i in due) {
				if (!invokes.Contains(i)) continue;
				if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
				MethodInfo m = FindMethod(i.target.GetType(), i.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
				else Call(i.target, m, null);
			}
		}

		static void RunDestroys() {
			for (int i; (i = destroys.FindIndex(d => d.Value <= time + 1e-6)) >= 0; ) {
				Object o = destroys[i].Key;
				destroys.RemoveAt(i);
				if (o is GameObject) DestroyTree((GameObject) o);
				else if (o is Component && !(o is Transform)) DestroyComponent((Component) o);
			}
		}
		static void DestroyTree(GameObject go) {
			if (go.destroyed) return;
			foreach (Transform child in go.transform) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			go.destroyed = go.transform.destroyed = true;
			GameObject.all.Remove(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				Disabled(mb);
				if (mb.awoken) Run(mb, "OnDestroy");
				invokes.RemoveAll(i => ReferenceEquals(i.target, mb));
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		// Methods by name, private or public, on the most derived class first.
		internal static MethodInfo FindMethod(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			return methods[key] = found;
		}

		static void Run(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
		}

		internal static void Call(object target, MethodInfo m, object[] args) {
			try {
				m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Exceptions.Add(e);
				Debug.LogError(e.ToString());
			}
		}
	}
}
