// Stand-in for the phone's test activity, by the Java name that TestActivityWrapper calls.
namespace pl.brasavo.racer
{
	public class TestActivity
	{
		public static string getJavaMsg()
		{
			return "Hello from Java";
		}
	}
}
