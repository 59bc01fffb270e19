/*
 * The game's side of the OpenFeint leaderboard service, all through the config's OpenFeintFacade.
 * Setup stores the config (its Awake calls it). InitOF marks the user as prompted, sets the
 * facade up when needed (and polls the OpenFeint user name) and retries approveOF on the config
 * until it succeeds. Every track and car has its own time trial leaderboard, numbered on from
 * OFLeaderboard.Timetrial; scores are race times in milliseconds, lowest best, each with its ghost.
 */
using System;
using UnityEngine;

public static class OpenFeintController
{
	private static CurrentConfig currentConfig;

	public static void Setup(CurrentConfig cc)
	{
		currentConfig = cc;
	}

	public static void InitOF()
	{
		// Entering the OpenFeint menu is the user's consent: the facade's Init runs only after it.
		PlayerPrefs.SetInt("PROMPTED_FOR_OF", 1);
		PlayerPrefs.Save();
		currentConfig.getOFUserName();
		if (!IsUserLoggedInOF())
		{
			currentConfig.InvokeRepeating("approveOF", 0.5f, 0.5f);
		}
	}

	public static bool IsOFInitialized()
	{
		return currentConfig.ofFacade.isInitialized();
	}

	public static bool IsUserLoggedInOF()
	{
		return currentConfig.ofFacade.isUserLoggedIn();
	}

	public static bool IsOnline()
	{
		return currentConfig.ofFacade.IsOnline();
	}

	/// Track Blight with the Beetle is the base id itself, the next car the id after it, and so on
	/// through all cars of a track before the next track.
	private static string LeaderboardId(Track track, CarBrand car)
	{
		int carNo = Enum.GetValues(typeof(CarBrand)).Length;
		return ((int)OFLeaderboard.Timetrial + (int)track * carNo + (int)car - 1).ToString();
	}

	public static bool HasGhost(Track track, CarBrand car)
	{
		return currentConfig.ofFacade.HasGhost(LeaderboardId(track, car));
	}

	/// { ghost, user name, time in ms } of the leaderboard's best score, or null.
	public static String[] GetGhostAndUserNameForHighestScoreFromLeaderBoardId(Track track, CarBrand car)
	{
		return currentConfig.ofFacade.GetGhostAndUserNameForHighestScoreFromLeaderBoardId(LeaderboardId(track, car));
	}

	public static void SubmitScoreWithGhost(Track track, CarBrand car, float seconds, byte[] ghost)
	{
		currentConfig.ofFacade.SubmitScoreWithGhost(LeaderboardId(track, car), (int)(seconds * 1000.0f + 0.5f), ghost);
	}

	/// Unlocks every new achievement on the service, then counts it as unlocked and saves that.
	/// Nothing happens while no user is logged in, so they stay new for the next time.
	public static void SubmitAchievements(CurrentConfig cc)
	{
		if (!cc.ofFacade.isUserLoggedIn()) return;
		Achievements a = cc.achievements;
		for (int i = 0; i < a.newAchievements.Length; i++)
		{
			if (a.newAchievements[i])
			{
				cc.ofFacade.UnlockAchievement(i);
				a.unlockedAchievements[i] = true;
				a.newAchievements[i] = false;
			}
		}
		cc.SaveAchievements();
	}

	public static void ShowDownloadAlert()
	{
		currentConfig.ofFacade.ShowDownloadAlert();
	}

	public static void CloseDownloadAlert()
	{
		currentConfig.ofFacade.CloseDownloadAlert();
	}

	public static void ShowNoGhostAlert()
	{
		currentConfig.ofFacade.ShowNoGhostAlert();
	}
}
