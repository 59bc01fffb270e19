/*
 * Wraps static calls into three Java classes through Unity's JNI bridge: a plugin facade class,
 * the OpenFeint API class and its dashboard class. After each call the code checks
 * AndroidJNI.ExceptionOccurred; a pending Java exception is cleared and usually logged, and the
 * method returns a fallback (false, 0, null or "Player") instead of the Java result. The three
 * Init variants build an OpenFeintSettings from name, key, secret and id, pass it with the current
 * Unity activity and an orientation, and record in calledInit whether the Java call went through.
 * Dispose releases the three class handles held by the instance.
 */
using UnityEngine;
using System;
public class OpenFeintFacade : IDisposable
{
	/// <summary>
	/// Each facade instance creates its own handles to these classes when it is constructed;
	/// Dispose releases them.
	/// </summary>
	AndroidJavaClass cls_OpenFeintFacade = new AndroidJavaClass("com.unity3d.Plugin.OpenFeintFacade");
	AndroidJavaClass cls_OpenFeint = new AndroidJavaClass("com.openfeint.api.OpenFeint");
	AndroidJavaClass cls_Dashboard = new AndroidJavaClass("com.openfeint.api.ui.Dashboard");
	

	/// <summary>
	/// True only after the last Init-style call on this instance ended with no pending Java
	/// exception; a failed call sets it back to false, so a later retry can set it again.
	/// </summary>
	private bool calledInit = false;
	public OpenFeintFacade(){}
	
	public void InGameNotification(string msg)
	{
		// Unlike the other calls, a Java exception here is cleared without a log line.
		cls_OpenFeintFacade.CallStatic("InGameNotification", msg, string.Empty);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
		}
	}
	
	/// <summary>
	/// Same flow as Init, but it calls the Java InitWithoutLoggingIn and skips the PROMPTED_FOR_OF
	/// check.
	/// </summary>
	public void InitWithoutLogginIn(string name, string key, string secret, string id, int orientation)
	{
		Debug.Log("OpenFeint: I will call InitWithoutLoggingIn on Java Facade");
		// The using blocks release the C# proxies for the player class, the current activity and
		// the settings object as soon as the Java call returns.
		using (var jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jCurrentActivity = jActivity.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (var settings = new AndroidJavaObject("com.openfeint.api.OpenFeintSettings", name, key, secret, id))
				{
					cls_OpenFeintFacade.CallStatic("InitWithoutLoggingIn", jCurrentActivity, settings, orientation);
				}
			}
		}
		
		// The exception check comes after the using blocks, so it sees an exception left by any of
		// the Java calls made inside them.
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			calledInit = false;
		}else{
			Debug.Log("OpenFeint: I've just called InitWithoutLoggingIn on Java Facade");
			calledInit = true;
		}

	}
	
	/// <summary>
	/// Same flow as Init with the Java InitAA entry point, and again no PROMPTED_FOR_OF check.
	/// </summary>
	public void InitAA(string name, string key, string secret, string id, int orientation)
	{
		Debug.Log("OpenFeint: I will call Init on Java Facade");
		using (var jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (var jCurrentActivity = jActivity.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (var settings = new AndroidJavaObject("com.openfeint.api.OpenFeintSettings", name, key, secret, id))
				{
					cls_OpenFeintFacade.CallStatic("InitAA", jCurrentActivity, settings, orientation);
				}
			}
		}
		
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			calledInit = false;
			Debug.Log("OpenFeint: error while initializing OF");
		}else{
			Debug.Log("OpenFeint: I've just called Init on Java Facade");
			calledInit = true;
		}
	}
	
	public void Init(string name, string key, string secret, string id, int orientation)
	{
		// OpenFeintController.InitOF sets this key to 1; while it is still 0 (also the default for
		// a missing key) the method returns at once and leaves calledInit unchanged.
		int promptedForOF = PlayerPrefs.GetInt("PROMPTED_FOR_OF", 0); //0 = no ; 1= yes; 
		if(promptedForOF == 0)
		{
			Debug.Log("OpenFeint: User was not prompted for OF approval. Do nothing and exit...");
			return;
		}
		else
		{
			Debug.Log("OpenFeint: I will call Init on Java Facade");
			using (var jActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (var jCurrentActivity = jActivity.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (var settings = new AndroidJavaObject("com.openfeint.api.OpenFeintSettings", name, key, secret, id))
					{
						cls_OpenFeintFacade.CallStatic("Init", jCurrentActivity, settings, orientation);
					}
				}
			}
			
			if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
			{
				AndroidJNI.ExceptionClear();
				Debug.Log("OpenFeint: error while initializing OF");
				calledInit = false;
			}else{
				Debug.Log("OpenFeint: I've just called Init on Java Facade");
				calledInit = true;
			}
		}
	}
	
	/// Continues the flow of OF, given that the user approved the feint.
	public void userApprovedFeint()
	{
		// Logs in on the OpenFeint API class itself, not through the plugin facade's Login used by
		// the Login method below.
		cls_OpenFeint.CallStatic("login");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while approving OF");
		}
	}
	
	/// Called when the user doesn't want to use OpenFeint
	public void userDeclinedFeint()
	{
		cls_OpenFeint.CallStatic("userDeclinedFeint");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while declining OF");
		}
		
	}
	
	public bool isInitialized()
	{
		// Reports only the flag set by the Init calls on this instance, not anything queried from
		// the Java side.
		return calledInit;
	}
	
	public bool checkOF()
	{
		bool ok = cls_OpenFeintFacade.CallStatic<bool>("checkOF");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while checking OF");
			return false;
		}else{
			return ok;
		}
	}
	
	public bool isUserLoggedIn()
	{
		// An error returns false, so to callers an error looks the same as a logged-out user;
		// OpenFeintController.SubmitAchievements then returns early and keeps the achievements
		// new.
		bool isLoggedIn = cls_OpenFeint.CallStatic<bool>("isUserLoggedIn");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while checking if user is logged in OF");
			return false;
		}else{
			return isLoggedIn;
		}
	}
	
	public string GetCurrentUserName()
	{
		string userName = cls_OpenFeintFacade.CallStatic<string>("GetCurrentUserName");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while getting username from OF");
			// Callers get "Player" as the name when the Java call fails.
			return "Player";
		}else{
			return userName;
		}
	}
	
	public void OpenDashboard()
	{
		cls_Dashboard.CallStatic("open");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while opening OF dashboard");
		}
	}
	
	public void LaunchLeaderboards()
	{
		cls_OpenFeintFacade.CallStatic("LaunchLeaderboards");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while opening OF leaderboards");
		}
	}
	
	public void LaunchAchievements()
	{
		cls_OpenFeintFacade.CallStatic("LaunchAchievements");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while opening OF achievements");
		}
	}
	
	public bool HasGhost(string leaderBoardId)
	{
		bool ok = cls_OpenFeintFacade.CallStatic<bool>("hasGhost", leaderBoardId);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while checking ghost in OF");
			return false;
		}else{
			return ok;
		}
	}

	
	public float GetHighestScoreFromLeaderBoardId(string leaderBoardId)
	{
		// An error returns 0, which callers cannot tell apart from a real score of 0.
		float score = cls_OpenFeintFacade.CallStatic<float>("GetHighestScoreFromLeaderBoardId", leaderBoardId);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while getting high scores from OF");
			return 0;
		}else{
			return score;
		}
	}
	
	public bool IsOnline()
	{
		bool ok = cls_OpenFeint.CallStatic<bool>("isNetworkConnected");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while checking if user is online");
			return false;
		}else{
			return ok;
		}
	}
	
	public void SubmitScoreWithGhost(string leaderboard, int score, byte[] ghost)
	{
		// OpenFeintController passes the race time in milliseconds as score, so for a 61.2345 s
		// lap it sends (int)(61234.5 + 0.5) = 61235.
		cls_OpenFeintFacade.CallStatic("SubmitScoreWithGhost", leaderboard, score, ghost);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while submitting ghost to OF");
		}
	}
	
	public byte[] GetGhostForHighestScoreFromLeaderBoardId(string leaderBoardId)
	{
		byte[] ghost = cls_OpenFeintFacade.CallStatic<byte[]>("GetGhostForHighestScoreFromLeaderBoardId", leaderBoardId);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while getting ghost from OF");
			// Returns null on error; callers must check for null before reading the ghost.
			return null;
		}else{
			return ghost;
		}
	}
	
	public string[] GetGhostAndUserNameForHighestScoreFromLeaderBoardId(string leaderBoardId)
	{
		// IsOnline is called here only for the log line and costs one more JNI call each time.
		Debug.Log("-----OF net available: " + IsOnline());
		// OpenFeintController reads the result as { ghost, user name, time in ms }; on error the
		// method returns null instead.
		string[] ghostAndUserName = cls_OpenFeintFacade.CallStatic<string[]>("GetGhostAndUserNameForHighestScoreFromLeaderBoardId", leaderBoardId);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while getting ghost and username from OF");
			return null;
		}else{
			return ghostAndUserName;
		}
		
	}
	
	public void Login()
	{
		// Goes through the plugin facade's Login, while userApprovedFeint calls login on the
		// OpenFeint class directly.
		cls_OpenFeintFacade.CallStatic("Login");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while logging in OF");
		}
	}
	
	public void UnlockAchievement(int achievementID)
	{
		// OpenFeintController.SubmitAchievements passes the index into its achievement arrays here
		// as the id.
		cls_OpenFeintFacade.CallStatic("UnlockAchievement", achievementID);
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while unlocking achievement in OF");
		}
	}
	
	public void Dispose()
	{
		// The three handles are disposed one after another, each followed by its own exception
		// check and log line.
		cls_OpenFeintFacade.Dispose();
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while disposing OF facade");
		}
		
		cls_OpenFeint.Dispose();
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while disposing OF");
		}
		
		cls_Dashboard.Dispose();
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while disposing OF dashboard");
		}
	}
	
	public void ShowNoGhostAlert()
	{
		Debug.Log("-------OpenFeint: calling ShowNoGhostAlert");
		// Ghost alerts are shown by the plugin facade; ShowDownloadAlert and CloseDownloadAlert
		// below map onto its ShowGhostDownloadNotification and CloseGhostDownloadNotification
		// methods.
		cls_OpenFeintFacade.CallStatic("ShowNoGhostAlert");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while showing no ghost alert");
		}
	}
	
	public void ShowDownloadAlert()
	{
		cls_OpenFeintFacade.CallStatic("ShowGhostDownloadNotification");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while showing download alert");
		}
	}
	
	public void CloseDownloadAlert()
	{
		// OpenFeintController.CloseDownloadAlert lands here to close the notification opened by
		// ShowDownloadAlert.
		cls_OpenFeintFacade.CallStatic("CloseGhostDownloadNotification");
		if(AndroidJNI.ExceptionOccurred() != System.IntPtr.Zero)
		{
			AndroidJNI.ExceptionClear();
			Debug.Log("OpenFeint: error while closing download alert");
		}
	}
}
