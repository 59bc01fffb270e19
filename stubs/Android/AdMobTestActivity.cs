// Stand-in for the phone's ad activity, by the Java name that AdMobFacade calls: logs the ads.
using System;

namespace pl.brasavo.cardust
{
	public class AdMobTestActivity
	{
		public static void showAdView() { Console.Error.WriteLine("Ads: banner shown"); }

		public static void hideAdView() { Console.Error.WriteLine("Ads: banner hidden"); }

		public static void showBigAdView() { Console.Error.WriteLine("Ads: big ad shown"); }

		public static void hideBigAdView() { Console.Error.WriteLine("Ads: big ad hidden"); }

		public static void setBuildTypePreference(string buildType) { Console.Error.WriteLine("Ads: build type " + buildType); }
	}
}
