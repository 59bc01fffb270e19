/*
 * Forwards show and hide requests for a banner and a larger ad, plus a build-type string, to
 * static methods of one Android Java class.
 */
using UnityEngine;
using System;

public class AdMobFacade : IDisposable 
{
	private static AndroidJavaClass cls_AdMobActivity = new AndroidJavaClass("pl.brasavo.cardust.AdMobTestActivity");

	public static void ShowAd()
	{
		cls_AdMobActivity.CallStatic("showAdView");
	}
	public static void HideAd()
	{
		cls_AdMobActivity.CallStatic("hideAdView");
	}

	public static void ShowBigAd()
	{
		cls_AdMobActivity.CallStatic("showBigAdView");
	}
	public static void HideBigAd()
	{
		cls_AdMobActivity.CallStatic("hideBigAdView");
	}
	
	public static void SetBuildTypePreference(string buildType)
	{
		cls_AdMobActivity.CallStatic("setBuildTypePreference", buildType);
	}
	
	public void Dispose()
	{
		// Releases the static handle, which all static methods share.
		cls_AdMobActivity.Dispose();
	}
}
