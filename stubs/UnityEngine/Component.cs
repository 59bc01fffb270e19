// Stand-in for the Unity engine: Component (the parts of a GameObject and their shortcuts).
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject attachedTo;

		public GameObject gameObject { get { return attachedTo; } internal set { attachedTo = value; } }
		public Transform transform { get { return attachedTo.transform; } }
		public override string name { get { return attachedTo.name; } set { attachedTo.name = value; } }
		public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

		public Rigidbody rigidbody { get { return attachedTo.rigidbody; } }
		public Renderer renderer { get { return attachedTo.renderer; } }
		public Collider collider { get { return attachedTo.collider; } }
		public AudioSource audio { get { return attachedTo.audio; } }
		public Camera camera { get { return attachedTo.camera; } }
		public GUIText guiText { get { return attachedTo.guiText; } }
		public GUITexture guiTexture { get { return attachedTo.guiTexture; } }
		public Animation animation { get { return attachedTo.animation; } }

		public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
		public Component GetComponent(string type) { return attachedTo.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return attachedTo.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }
		public Component[] GetComponentsInChildren(Type type) { return attachedTo.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentsInChildren(type, includeInactive); }
		public void SendMessage(string methodName) { attachedTo.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { attachedTo.SendMessage(methodName, value); }

		// Engine components that need time each step (animation, sound) override this.
		internal virtual void EngineStep(float dt) { }
	}
}
