// Stand-in for the Unity engine: Object (name, Destroy, Instantiate, DontDestroyOnLoad, null when destroyed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object) o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Host.destroys.Add(new KeyValuePair<Object, double>(obj, Host.time + t)); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component ? ((Component) target).gameObject : target as GameObject;
			if (go != null) go.keptOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		// Clones the whole hierarchy; fields pointing into it are pointed at the copies.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			// Only GameObjects and Components can be cloned here: any other Object fails this cast
			// with an InvalidCastException, while Unity's Instantiate also copies assets such as
			// materials.
			GameObject root = original is Component ? ((Component) original).gameObject : (GameObject) original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> clones = new List<GameObject>();
			CloneTree(root.transform, null, map, clones);
			clones[0].name = root.name + "(Clone)";
			if (place) {
				clones[0].transform.position = position;
				clones[0].transform.rotation = rotation;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component) pair.Key, (Component) pair.Value, map);
			foreach (GameObject go in clones) Host.Activated(go);
			return map[original];
		}

		static void CloneTree(Transform original, Transform parent, Dictionary<Object, Object> map, List<GameObject> clones) {
			GameObject go = new GameObject(original.name);
			clones.Add(go);
			go.layer = original.gameObject.layer;
			go.tag = original.gameObject.tag;
			go.isActive = original.gameObject.isActive;
			map[original.gameObject] = go;
			map[original] = go.transform;
			go.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = original.localPosition;
			go.transform.localRotation = original.localRotation;
			go.transform.localScale = original.localScale;
			foreach (Component c in original.gameObject.components) {
				if (c is Transform) continue;
				Component copy = (Component) Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.children.ToArray()) CloneTree(child, go.transform, map, clones);
		}

		// Scripts: their serialized fields (public or [SerializeField]); engine components: all their own fields.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour) ((Behaviour) to).isEnabled = ((Behaviour) from).isEnabled;
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool script = from is MonoBehaviour;
					if (script && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		/// <summary>
		/// Generic sets and dictionaries in script fields are copied with their contents here.
		/// Unity does not serialize them, so a Unity clone keeps whatever its own field
		/// initializers give.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (o != null && map.ContainsKey(o)) return map[o];
			if (value is Array && ((Array) value).Rank == 1) {
				Array a = (Array) ((Array) value).Clone();
				if (!value.GetType().GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList list = (IList) Activator.CreateInstance(value.GetType());
				foreach (object item in (IList) value) list.Add(Remap(item, map));
				return list;
			}
			// Other collections (sets, dictionaries) are copied, not shared.
			if (value is IEnumerable && value.GetType().IsGenericType && value.GetType().Namespace == "System.Collections.Generic")
				return Activator.CreateInstance(value.GetType(), value);
			return value;
		}
	}
}
