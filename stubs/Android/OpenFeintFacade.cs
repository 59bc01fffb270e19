// Stand-in for the game's Java OpenFeint plugin com.unity3d.Plugin.OpenFeintFacade: an in-memory
// leaderboard service (per leaderboard the best, lowest, score with its user and ghost) and the
// unlocked achievements. Scores are filed, and ghosts found, for a logged-in user only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using com.openfeint.api;

namespace com.unity3d.Plugin
{
	public class OpenFeintFacade
	{
		public class Score
		{
			public int score;
			public string user;
			public byte[] ghost;
		}

		public static Dictionary<string, Score> leaderboards = new Dictionary<string, Score>();
		public static List<int> unlockedAchievements = new List<int>();

		public static void Init(object activity, object settings, int orientation)
		{
			OpenFeint.initialized = true;
			Console.Error.WriteLine("OpenFeint: initialized for " + ((OpenFeintSettings)settings).name);
		}

		public static void InitWithoutLoggingIn(object activity, object settings, int orientation)
		{
			Init(activity, settings, orientation);
		}

		public static void InitAA(object activity, object settings, int orientation)
		{
			Init(activity, settings, orientation);
		}

		public static bool checkOF()
		{
			return OpenFeint.initialized;
		}

		public static void Login()
		{
			OpenFeint.login();
		}

		public static string GetCurrentUserName()
		{
			return OpenFeint.currentUserName;
		}

		public static void SubmitScoreWithGhost(string leaderboard, int score, byte[] ghost)
		{
			if (!OpenFeint.loggedIn)
			{
				Console.Error.WriteLine("OpenFeint: no user logged in, score " + score + " not submitted");
				return;
			}
			Score best;
			if (!leaderboards.TryGetValue(leaderboard, out best) || score < best.score)
			{
				leaderboards[leaderboard] = new Score { score = score, user = OpenFeint.currentUserName, ghost = ghost };
			}
			Console.Error.WriteLine("OpenFeint: score " + score + " submitted to leaderboard " + leaderboard);
		}

		public static bool hasGhost(string leaderboard)
		{
			return OpenFeint.loggedIn && leaderboards.ContainsKey(leaderboard) && leaderboards[leaderboard].ghost != null;
		}

		public static float GetHighestScoreFromLeaderBoardId(string leaderboard)
		{
			return leaderboards.ContainsKey(leaderboard) ? leaderboards[leaderboard].score : 0;
		}

		public static byte[] GetGhostForHighestScoreFromLeaderBoardId(string leaderboard)
		{
			return OpenFeint.loggedIn && leaderboards.ContainsKey(leaderboard) ? leaderboards[leaderboard].ghost : null;
		}

		/// The best entry as { ghost, user name, score in ms }, or null when the leaderboard is empty.
		public static string[] GetGhostAndUserNameForHighestScoreFromLeaderBoardId(string leaderboard)
		{
			Score best;
			if (!OpenFeint.loggedIn || !leaderboards.TryGetValue(leaderboard, out best) || best.ghost == null) return null;
			return new string[] { Encoding.ASCII.GetString(best.ghost), best.user, best.score.ToString(CultureInfo.InvariantCulture) };
		}

		public static void UnlockAchievement(int achievementID)
		{
			if (!unlockedAchievements.Contains(achievementID)) unlockedAchievements.Add(achievementID);
			Console.Error.WriteLine("OpenFeint: achievement " + achievementID + " unlocked");
		}

		public static void InGameNotification(string msg, string icon)
		{
			Console.Error.WriteLine("OpenFeint: " + msg);
		}

		public static void LaunchLeaderboards()
		{
			Console.Error.WriteLine("OpenFeint: leaderboards shown");
		}

		public static void LaunchAchievements()
		{
			Console.Error.WriteLine("OpenFeint: achievements shown");
		}

		public static void ShowNoGhostAlert()
		{
			Console.Error.WriteLine("OpenFeint: alert: no ghost for this track and car");
		}

		public static void ShowGhostDownloadNotification()
		{
			Console.Error.WriteLine("OpenFeint: downloading ghost...");
		}

		public static void CloseGhostDownloadNotification()
		{
			Console.Error.WriteLine("OpenFeint: ghost download notification closed");
		}
	}
}
