// Tests of the OpenFeint side of the game (OpenFeintController, OpenFeintFacade, CurrentConfig,
// InputScript's submission) against the phone side stand-in.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using OF = com.openfeint.api.OpenFeint;
using Plugin = com.unity3d.Plugin.OpenFeintFacade;

/// <summary>
/// The "engine" collection makes xUnit run these tests one at a time with the other classes in it,
/// which matters because Host and the static OF and Plugin fields are shared by every test.
/// </summary>
[Collection("engine")]
public class OpenFeintTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so resetting in both
    /// places gives each test a clean engine and phone and leaves nothing behind.
    /// </summary>
    public OpenFeintTests()
    {
        Host.Reset();
        ResetPhone();
    }

    public void Dispose()
    {
        Host.Reset();
        ResetPhone();
    }

    // The phone's service as on a fresh install.
    static void ResetPhone()
    {
        OF.initialized = false;
        OF.loggedIn = false;
        // Online starts true, so service calls go through unless a test turns it off.
        OF.online = true;
        Plugin.leaderboards.Clear();
        Plugin.unlockedAchievements.Clear();
    }

    // The config holder as CurrentConfigScript makes it.
    static CurrentConfig NewConfig()
    {
        GameObject holder = new GameObject("CurrentConfigHolder");
        // The holder must survive level loads, because FinishTimeTrial and ExampleRunner load
        // levels after the config is made.
        UnityEngine.Object.DontDestroyOnLoad(holder);
        return holder.AddComponent(typeof(CurrentConfig)) as CurrentConfig;
    }

    static void Run(float seconds)
    {
        // Steps are 0.02 s each, rounded to a count: 3f gives 150 steps and 0.1f gives 5.
        for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) Host.Step();
    }

    // Entering the OpenFeint menu: init, then approveOF repeats until the user is logged in.
    static CurrentConfig LoggedIn()
    {
        CurrentConfig cc = NewConfig();
        OpenFeintController.InitOF();
        Run(3f);
        return cc;
    }

    [Fact]
    public void AfterInitAndApprovalThePlayerIsLoggedInUnderTheOpenFeintName()
    {
        CurrentConfig cc = NewConfig();
        Run(3f);
        // not prompted yet: the config's start leaves OpenFeint alone
        Assert.False(OpenFeintController.IsOFInitialized());
        Assert.False(OpenFeintController.IsUserLoggedInOF());
        // "Player" is the name used before any OpenFeint login.
        Assert.Equal("Player", cc.userName);

        OpenFeintController.InitOF();
        Assert.True(OpenFeintController.IsOFInitialized());
        Run(3f);
        Assert.True(OpenFeintController.IsUserLoggedInOF());
        // The default of 0 means a missing key reads as not enabled, so only a completed login
        // sets it to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Feint.Enabled", 0));
        Assert.Equal(OF.currentUserName, cc.userName);
        // The login name is both copied into the config and saved under All.UserName.
        Assert.Equal(OF.currentUserName, PlayerPrefs.GetString("All.UserName", null));
    }

    // A time trial on the Canyon with the Bun, finished as GhostScript and Finish leave it, then a
    // touch two seconds later: InputScript submits the ghost and loads the menu.
    static void FinishTimeTrial(CurrentConfig cc, string ghost, float seconds)
    {
        cc.gameMode = GameMode.TimeTrial;
        cc.track = Track.Canyon;
        cc.car = CarBrand.Bun;
        // Mode, track and car are set before the load so the level is built as a Canyon time trial
        // with the Bun.
        Host.LoadLevel(TrackScript.getTrackName(Track.Canyon));
        // Five steps let the level start, so the Start object and its player car exist.
        Run(0.1f);
        StartScript ss = GameObject.Find("Start").GetComponent(typeof(StartScript)) as StartScript;
        ss.gs.playerCarScript.ins.SetupGhostForSave(ghost, seconds);
        ss.raceFinished = true;
        // 2.5 s back rather than exactly 2 s leaves a margin, so the single touch step below is
        // past the wait.
        ss.raceFinishTime = Time.time - 2.5f;
        Host.Touches = new Touch[] { new Touch(0, new Vector2(400f, 240f), TouchPhase.Began) };
        Host.Step();
    }

    [Fact]
    public void TimeTrialGhostSubmittedAtTheFinishIsFoundAndLoadedWithItsUserAndTime()
    {
        // The race levels are registered before FinishTimeTrial loads the Canyon's level.
        RaceLevel.RegisterAll();
        CurrentConfig cc = LoggedIn();
        Assert.False(OpenFeintController.HasGhost(Track.Canyon, CarBrand.Bun));
        string ghost = "(1.0, 0.0, 2.0)#(1.5, 0.0, 2.5)#";
        FinishTimeTrial(cc, ghost, 28.25f);

        Assert.True(OpenFeintController.HasGhost(Track.Canyon, CarBrand.Bun));
        Assert.False(OpenFeintController.HasGhost(Track.Canyon, CarBrand.Beetle));
        // Ghosts are kept per track and car pair, so neither a different car nor a different track
        // finds this one.
        Assert.False(OpenFeintController.HasGhost(Track.Depot, CarBrand.Bun));
        // With ofGhost set, the three loads below are expected to return the submitted online
        // ghost, time and user.
        cc.ofGhost = true;
        Assert.Equal(ghost, cc.LoadGhost());
        // Compared to three decimal places.
        Assert.Equal(28.25f, cc.LoadTopTime(), 3);
        Assert.Equal(OF.currentUserName, cc.LoadOFGhostName());

        // a slower time does not replace the best one
        OpenFeintController.SubmitScoreWithGhost(Track.Canyon, CarBrand.Bun, 30f, new byte[] { 65 });
        Assert.Equal(ghost, cc.LoadGhost());
    }

    [Fact]
    public void LoggedOutAFinishFilesNoScoreAndTheOnlineGhostEndsInTheNoGhostAlert()
    {
        ExampleRunner runner = new ExampleRunner();
        // No InitOF is called here, so the player stays logged out throughout.
        runner.Wait(3.5f);
        CurrentConfig cc = GameObject.Find("CurrentConfigHolder").GetComponent<CurrentConfig>();
        FinishTimeTrial(cc, "(1.0, 0.0, 2.0)#", 28.25f);
        Assert.Empty(Plugin.leaderboards);

        runner.Wait(0.1f);
        runner.Tap("ButtonTimeTrial");
        runner.Wait(1.5f);
        runner.Tap("TimeTrialNext");
        runner.Wait(1.5f);
        runner.Tap("ButtonOFsmall");
        runner.Wait(1.5f);
        // Level 0 is still loaded, so no race level was started from the OpenFeint button.
        Assert.Equal(0, Application.loadedLevel);
        // the no-ghost branch: no online ghost race, the button back for another try
        Assert.False(cc.ofGhost);
        Assert.Contains("ButtonOFsmall", ExampleRunner.TappableNames());
    }

    [Fact]
    public void SubmitAchievementsUnlocksEachNewOneOnceAndSavesIt()
    {
        CurrentConfig cc = LoggedIn();
        // Race settings are initialised before unlocking, on the config this test logged in with.
        cc.achievements.InitRaceSettings(cc);
        cc.achievements.unlock(Achievement.win_canyon);
        cc.achievements.unlock(Achievement.sniper);

        OpenFeintController.SubmitAchievements(cc);
        // Exactly these two IDs reach the service, each once and in this order.
        Assert.Equal(new[] { (int)Achievement.win_canyon, (int)Achievement.sniper }, Plugin.unlockedAchievements.ToArray());
        Achievements saved = new Achievements(PlayerPrefs.GetString("All.Achievements", null));
        Assert.True(saved.unlockedAchievements[(int)Achievement.win_canyon]);
        // Submitting clears the new flag, which is why the second call below sends nothing.
        Assert.False(saved.newAchievements[(int)Achievement.win_canyon]);
        Assert.True(saved.unlockedAchievements[(int)Achievement.sniper]);
        Assert.False(saved.unlockedAchievements[(int)Achievement.reverse]);

        // nothing new: nothing goes to the service again
        Plugin.unlockedAchievements.Clear();
        OpenFeintController.SubmitAchievements(cc);
        Assert.Empty(Plugin.unlockedAchievements);
    }

    [Fact]
    public void ACallOnAMissingJavaClassTakesTheFacadesErrorBranch()
    {
        CurrentConfig cc = LoggedIn();
        // The facade's private instance field holding its Java class is reached by reflection.
        FieldInfo plugin = typeof(OpenFeintFacade).GetField("cls_OpenFeintFacade", BindingFlags.NonPublic | BindingFlags.Instance);
        plugin.SetValue(cc.ofFacade, new AndroidJavaClass("com.unity3d.Plugin.NoSuchFacade"));
        // Any pending JNI exception is cleared first, so the checks below see only what the
        // facade's calls leave.
        AndroidJNI.ExceptionClear();

        // With the class missing, the user name falls back to the default "Player".
        Assert.Equal("Player", cc.ofFacade.GetCurrentUserName());
        Assert.Equal(IntPtr.Zero, AndroidJNI.ExceptionOccurred());
        Assert.False(OpenFeintController.HasGhost(Track.Blight, CarBrand.Beetle));
        // No ghost is found and null comes back, rather than an exception escaping.
        Assert.Null(OpenFeintController.GetGhostAndUserNameForHighestScoreFromLeaderBoardId(Track.Blight, CarBrand.Beetle));
        Assert.Equal(IntPtr.Zero, AndroidJNI.ExceptionOccurred());
        // the OpenFeint class itself is still there
        Assert.True(OpenFeintController.IsUserLoggedInOF());
    }
}
