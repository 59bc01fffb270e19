// Stand-in for the Unity engine: WaitForFixedUpdate (a coroutine's wait for the next fixed step).
namespace UnityEngine {
	public sealed class WaitForFixedUpdate { }
}
