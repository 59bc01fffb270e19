// Stand-in for the phone's Java player class com.unity3d.player.UnityPlayer: the running activity.
namespace com.unity3d.player
{
	public class UnityPlayer
	{
		/// The activity the game runs in (passed on to the Java plugins as an opaque object).
		public static object currentActivity = new object();
	}
}
