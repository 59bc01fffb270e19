// Tests of the menu jobs, each through the example's menu level and taps on its buttons.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MenuTests : IDisposable
{
    /// <summary>
    /// The file is handed to ExampleRunner rather than to Host.PrefsFile, and Dispose deletes it.
    /// </summary>
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid() + ".prefs");

    public MenuTests()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        CurrentConfig.BUILD_TYPE = BuildType.Full;
        Host.Reset();
        File.Delete(prefsFile);
    }

    // The game started at the menu, past the splash screen.
    ExampleRunner Menu(bool free = false)
    {
        ExampleRunner runner = new ExampleRunner(prefsFile, free);
        // 3.5 s is long enough for the splash screen to go, as
        // SplashScreenFadesThenMainMenuTakesTaps shows.
        runner.Wait(3.5f);
        return runner;
    }

    // Taps, then lets the camera turn or the planes slide.
    static void TapAndWait(ExampleRunner runner, string name)
    {
        runner.Tap(name);
        runner.Wait(1.5f);
    }

    static bool Tappable(string name)
    {
        return ExampleRunner.TappableNames().Contains(name);
    }

    static bool Shown(string text)
    {
        return ExampleRunner.Texts().Contains(text);
    }

    [Fact]
    public void SplashScreenFadesThenMainMenuTakesTaps()
    {
        ExampleRunner runner = new ExampleRunner(prefsFile);
        // Before any wait the splash screen shows and no button can be tapped.
        Assert.Contains("(splash screen)", runner.Show());
        Assert.Empty(ExampleRunner.TappableNames());
        runner.Wait(3.5f);
        Assert.DoesNotContain("(splash screen)", runner.Show());
        // Compares names and their order exactly, so any button added to the main menu or moved
        // changes this test.
        Assert.Equal(new[] { "ButtonQuickRace", "ButtonTimeTrial", "ButtonTournament", "ButtonOptions", "ButtonRecords", "ButtonCredits", "ButtonOpenFeint", "ButtonOff" },
            ExampleRunner.TappableNames().ToArray());
        // The host collects exceptions thrown during the steps, and none are expected at startup.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void QuickRaceTurnsTheCameraAndBackTurnsItBack()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonQuickRace");
        // Quick race turns the camera −90° about the up axis; time trial turns it +90°.
        Assert.True(Camera.main.transform.rotation == Quaternion.AngleAxis(-90, Vector3.up));
        Assert.True(Tappable("OpponentsNext") && !Tappable("ButtonQuickRace"));
        TapAndWait(runner, "QuickRaceBack");
        Assert.True(Camera.main.transform.rotation == Quaternion.identity);
        Assert.True(Tappable("ButtonQuickRace"));
    }

    [Fact]
    public void ChoosingCarsShowsStatWordsAndLockedText()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonQuickRace");
        TapAndWait(runner, "QuickRaceNext");
        Assert.True(Shown("Beetle") && Shown("Mass: Light") && Shown("Power: Weak") && Shown("Grip: Medium") && Shown("Top speed: Slow"));
        // Car changes are checked right after the tap with no wait, so the chooser's text updates
        // at once.
        runner.Tap("CarNext");
        Assert.True(Shown("Ratcar") && Shown("Mass: Heavy") && Shown("Power: Medium") && Shown("Grip: Strong") && Shown("Top speed: Fast"));
        runner.Tap("CarPrev");
        // From Ratcar, two steps back pass Beetle and wrap round to the Interceptor.
        runner.Tap("CarPrev");
        Assert.True(Shown("Interceptor") && Shown("This car is currently locked. / Win the Tournament to unlock it."));
        // A locked car shows its lock text in place of the stat words, and Go cannot be tapped.
        Assert.False(Shown("Mass: Heavy"));
        Assert.False(Tappable("ButtonGo"));
    }

    [Fact]
    public void FreeBuildShowsUnavailableCarsAndTheBuyButton()
    {
        ExampleRunner runner = Menu(free: true);
        Assert.False(Tappable("ButtonTournament"));
        // Execute returns the runner's output, which has to include the OpenURL log line for the
        // store page.
        Assert.Contains("log: OpenURL market://", runner.Execute("tap ButtonTourTeaser"));
        TapAndWait(runner, "ButtonQuickRace");
        TapAndWait(runner, "QuickRaceNext");
        runner.Tap("CarNext");
        Assert.True(Shown("This car is not available. / Purchase the full game to get it."));
        Assert.True(Tappable("ButtonBuy") && !Tappable("ButtonGo"));
    }

    [Fact]
    public void OpponentsAndLapsWrapRound()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonQuickRace");
        Assert.True(Shown("6") && Shown("3"));
        runner.Tap("OpponentsNext");
        // Opponents wrap: Next from 6 gives 2, and Prev from 2 gives 6 again.
        Assert.True(Shown("2"));
        runner.Tap("OpponentsPrev");
        Assert.True(Shown("6"));
        runner.Tap("LapsNext");
        runner.Tap("LapsNext");
        // Laps wrap too: Next takes 3 to 4 and then to 1, and Prev from 1 gives 4.
        Assert.True(Shown("1"));
        runner.Tap("LapsPrev");
        Assert.True(Shown("4"));
    }

    [Fact]
    public void TrackChooserShowsTheTrackAndItsRecord()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonTimeTrial");
        Assert.True(Camera.main.transform.rotation == Quaternion.AngleAxis(90, Vector3.up));
        TapAndWait(runner, "TimeTrialNext");
        Assert.True(Shown("Blight") && Shown("Not recorded") && Tappable("ButtonGo"));
        // Prev from the first track, Blight, wraps to Rockies, which is locked, so Go goes away.
        runner.Tap("TrialTrackPrev");
        Assert.True(Shown("Rockies") && Shown("Locked"));
        Assert.False(Tappable("ButtonGo"));
        runner.Tap("TrialTrackNext");
        // Two Next from Rockies pass Blight and reach Dockyard.
        runner.Tap("TrialTrackNext");
        Assert.True(Shown("Dockyard") && Tappable("ButtonGo"));
    }

    [Fact]
    public void QuickRaceGoLoadsTheTrack()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonQuickRace");
        TapAndWait(runner, "QuickRaceNext");
        TapAndWait(runner, "ButtonGo");
        // Go loads the level named for the first track, Blight.
        Assert.Equal(TrackScript.TRACK_NAMES[(int)Track.Blight], Application.loadedLevelName);
    }

    [Fact]
    public void DifficultyAndCameraTargetToggle()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonOptions");
        Assert.True(Shown("Options") && Shown("Easy") && Shown("No obstacles. Repositioning.") && Shown("Player"));
        runner.Tap("ButtonDifficulty");
        runner.Tap("ButtonCameraTarget");
        Assert.True(Shown("Hard") && Shown("Obstacles. No repositioning.") && Shown("AI"));
        // One toggle stores Hard as 1 in the All.Difficulty pref.
        Assert.Equal(1, PlayerPrefs.GetInt("All.Difficulty"));
    }

    [Fact]
    public void AudioBarSetsTheVolume()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonOptions");
        // the bar fills from its right edge
        runner.Tap("FXVolumeCollider", 0.25f);
        // Tapping a quarter of the way along gives about 0.75 and three quarters gives about 0.25,
        // so the volume is one minus the tapped fraction.
        Assert.InRange(PlayerPrefs.GetFloat("All.FXVolume"), 0.74f, 0.76f);
        // The listener's volume follows the FX volume.
        Assert.Equal(PlayerPrefs.GetFloat("All.FXVolume"), AudioListener.volume);
        runner.Tap("FXVolumeCollider", 0.75f);
        Assert.InRange(PlayerPrefs.GetFloat("All.FXVolume"), 0.24f, 0.26f);
    }

    [Fact]
    public void ResetAndQuitDropsTheSavedTournament()
    {
        ExampleRunner runner = Menu();
        CurrentConfig cc = GameObject.Find("CurrentConfigHolder").GetComponent<CurrentConfig>();
        cc.tournament = new Tournament(cc);
        // A tournament in phase 1 with the player's win booked is saved, so reset has something to
        // drop.
        cc.tournament.UpdateResult(cc.tournament.drivers[cc.tournament.playerNumber].name, 0, 100f);
        cc.tournament.phase = 1;
        cc.SaveTournament();
        TapAndWait(runner, "ButtonOptions");
        runner.Tap("ButtonResetAndQuit");
        Assert.True(Host.QuitRequested);

        // A new run on the same prefs file: the test expects a fresh tournament in phase 0 with no
        // points, not a missing one.
        Host.Reset();
        Menu();
        Tournament t = GameObject.Find("CurrentConfigHolder").GetComponent<CurrentConfig>().tournament;
        Assert.Equal(0, t.phase);
        Assert.All(t.results, r => Assert.Equal(0, r.points));
    }

    [Fact]
    public void EscapeLeavesAPlaneThenQuitsFromTheMainMenu()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonOptions");
        runner.Key("Escape");
        // The first Escape leaves the Options plane for the main menu, and only a second Escape
        // there asks to quit.
        runner.Wait(1.5f);
        Assert.True(Tappable("ButtonOptions") && !Shown("Options"));
        Assert.False(Host.QuitRequested);
        runner.Key("Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void RecordsFollowTheChosenCarAndTrack()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonRecords");
        Assert.True(Shown("Best time with Beetle on Blight") && Shown("Not recorded"));
        runner.Tap("ButtonRecordsCar");
        // One tap on each button moves the records screen from Beetle to Ratcar and from Blight to
        // Dockyard.
        runner.Tap("ButtonRecordsTrack");
        Assert.True(Shown("Best time with Ratcar on Dockyard"));
    }

    [Fact]
    public void CreditsScrollUpToTheWebsiteLink()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonCredits");
        Assert.False(Tappable("CreditsWebsite"));
        // The website link can be tapped only once the credits have scrolled to it, after about 8
        // s.
        runner.Wait(8f);
        Assert.True(Shown("Thank you for playing!"));
        Assert.Contains("log: OpenURL http://www.example.com", runner.Execute("tap CreditsWebsite"));
    }

    [Fact]
    public void TournamentScreenStartsANewTournament()
    {
        ExampleRunner runner = Menu();
        TapAndWait(runner, "ButtonTournament");
        // With no saved tournament the Continue button is not offered.
        Assert.False(Tappable("ButtonContinueTournament"));
        TapAndWait(runner, "ButtonStandings");
        Assert.True(Shown("No tournament saved."));
        TapAndWait(runner, "StandingsBack");
        TapAndWait(runner, "ButtonNewTournament");
        TapAndWait(runner, "ButtonGo");
        Assert.Equal(TrackScript.TRACK_NAMES[(int)Tournament.TOUR_TRACKS[0]], Application.loadedLevelName);
    }

    // Back at the menu after a tournament race, as Finish leaves the config.
    static void BackFromTournamentRace(ExampleRunner runner, int phase, int playerPoints)
    {
        CurrentConfig cc = GameObject.Find("CurrentConfigHolder").GetComponent<CurrentConfig>();
        cc.gameMode = GameMode.Tournament;
        cc.tournament = new Tournament(cc);
        // The new tournament has no points, so only the phase and the player's points set here
        // decide what the menu shows.
        cc.tournament.phase = phase;
        cc.tournament.results[cc.tournament.playerNumber].points = playerPoints;
        cc.finishedTournamentRace = true;
        // Reloading level 0 brings the menu back with finishedTournamentRace set, and the 0.1 s
        // wait lets it start.
        Application.LoadLevel(0);
        runner.Wait(0.1f);
    }

    [Fact]
    public void QualifiedPlayerGoesOnToTheNextPhase()
    {
        ExampleRunner runner = Menu();
        BackFromTournamentRace(runner, 1, 10);
        // Phase 1 with 10 points is expected to qualify the player for the next phase, whose track
        // is shown.
        Assert.True(Shown("Standing after 1 race:") && Shown("You have qualified / to the next phase:") && Shown("Blight"));
        TapAndWait(runner, "ButtonNextPhase");
        Assert.Equal(TrackScript.TRACK_NAMES[(int)Tournament.TOUR_TRACKS[1]], Application.loadedLevelName);
    }

    [Fact]
    public void WonTournamentShowsTheTriumphThenTheFinalStanding()
    {
        ExampleRunner runner = Menu();
        // Phase equal to PHASES means every race is done, and 40 points is expected to win.
        BackFromTournamentRace(runner, Tournament.PHASES, 40);
        Assert.True(Shown("You have won the Tournament!") && Tappable("TriumphOk"));
        TapAndWait(runner, "TriumphOk");
        Assert.True(Shown("Final standing:") && Shown("You have won the Tournament!"));
        // After the final there is no next phase to go to.
        Assert.False(Tappable("ButtonNextPhase"));
        TapAndWait(runner, "CurrentTournamentBack");
        Assert.True(Tappable("ButtonQuickRace"));
    }
}
