// Stand-in for the Unity engine: GameObject (components, own active flag, lookups by name and tag).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		// Every live (not destroyed) GameObject in creation order, prefabs excepted.
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool isActive = true, keptOnLoad, isPrefab;
		static Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		public int layer;
		public string tag = "Untagged";
		public Transform transform { get { return (Transform) components[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			all.Add(this);
			AddComponent(typeof(Transform));
		}
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) AddComponent(t);
		}

		public bool active {
			get { return isActive; }
			set {
				if (isActive == value) return;
				isActive = value;
				if (value) Host.Activated(this); else Host.Deactivated(this);
			}
		}

		public void SetActiveRecursively(bool state) {
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		public Component AddComponent(Type componentType) {
			// Only the first type named by each RequireComponent is added here; Unity's attribute
			// can name up to three.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component) Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			// Outside a Host step, the script's Awake and OnEnable wait for the next step, whereas
			// Unity runs them during AddComponent on an active object.
			if (c is MonoBehaviour) Host.Activated((MonoBehaviour) c);
			return c;
		}
		public Component AddComponent(string className) {
			Type t = TypeNamed(className);
			if (t == null) Debug.LogError("Can't add component because class '" + className + "' doesn't exist!");
			return t == null ? null : AddComponent(t);
		}
		public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

		// A component class by its name, searched in the loaded assemblies.
		internal static Type TypeNamed(string className) {
			Type found;
			if (typesByName.TryGetValue(className, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && found == null && (t.Name == className || t.FullName == className) && typeof(Component).IsAssignableFrom(t)) found = t;
			}
			if (found != null) typesByName[className] = found;
			return found;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) { Type t = TypeNamed(type); return t == null ? null : GetComponent(t); }
		public T GetComponent<T>() where T : Component { return (T) GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) {
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> found) {
			if (includeInactive || isActive) found.AddRange(GetComponents(type));
			foreach (Transform child in transform) child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		/// <summary>
		/// Only the whole name is matched here; Unity's Find also accepts a slash-separated path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return all.Find(go => go.isActive && go.name == name);
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			return all.Find(go => go.isActive && go.tag == tag);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return all.FindAll(go => go.isActive && go.tag == tag).ToArray();
		}

		// Calls the named method (private too) on every enabled script of this object.
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !mb.isEnabled) continue;
				MethodInfo m = Host.FindMethod(mb.GetType(), methodName);
				// A message that no script receives is dropped silently here, whereas Unity logs
				// an error for it by default.
				if (m != null) Host.Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
		}

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
		public GUIText guiText { get { return GetComponent(typeof(GUIText)) as GUIText; } }
		public GUITexture guiTexture { get { return GetComponent(typeof(GUITexture)) as GUITexture; } }
		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
	}
}
