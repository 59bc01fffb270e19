// Stand-in for the Unity engine: MonoBehaviour (game scripts; Invoke by method name).
namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, enableCalled;

		public bool useGUILayout = true;

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => (object) i.target == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.target == (object) this && i.method == methodName); }
	}
}
