using UnityEngine;
using System;

public class AdvertiseController : IDisposable 
{
	public static void ShowAd()
	{
		Debug.Log("Show Ad");
		#if UNITY_ANDROID
			AdMobFacade.ShowAd();
		#endif
	}
	public static void HideAd()
	{
		Debug.Log("Hide Ad");
		#if UNITY_ANDROID
			AdMobFacade.HideAd();
		#endif
	}
	
	public static void ShowBigAd()
	{
		Debug.Log("Show Big Ad");
		#if UNITY_ANDROID
			AdMobFacade.ShowBigAd();
		#endif
	}
	public static void HideBigAd()
	{
		Debug.Log("Hide Big Ad");
		#if UNITY_ANDROID
			AdMobFacade.HideBigAd();
		#endif
	}
	
	public void Dispose()
	{
	}
	
	public static void SetBuildTypePreference(string buildType)
	{
#if UNITY_ANDROID
		AdMobFacade.SetBuildTypePreference(buildType);
#endif
	}
}
