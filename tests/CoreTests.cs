// Tests of the jobs that need no level: the tournament, achievements, car rules and the player's
// choices, each kept in PlayerPrefs across a restart of the game.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the test classes of one collection one at a time, never in parallel; these tests need
/// that because Host, PlayerPrefs and CurrentConfig.BUILD_TYPE are static state that every test
/// here changes, and MenuTests joins the same "engine" collection.
/// </summary>
[Collection("engine")]
public class CoreTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own prefs file from a fresh
    /// Guid and never reads what another test saved; Dispose deletes it.
    /// </summary>
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid() + ".prefs");

    public CoreTests()
    {
        // The engine is emptied first and only then pointed at this test's file, the same order
        // Restart uses.
        Host.Reset();
        Host.PrefsFile = prefsFile;
    }

    public void Dispose()
    {
        // BUILD_TYPE is static and FreeBuildOffersOnlyItsCarsAndTracks sets it to Free, so it is
        // put back here; otherwise a failed assert in that test would leave every later test in
        // the free build.
        CurrentConfig.BUILD_TYPE = BuildType.Full;
        Host.Reset();
        // File.Delete throws no exception when the file does not exist, so tests that never saved
        // prefs also end cleanly.
        File.Delete(prefsFile);
    }

    // The config holder as CurrentConfigScript makes it, awoken by the next step.
    static CurrentConfig NewConfig()
    {
        CurrentConfig cc = new GameObject("CurrentConfigHolder").AddComponent(typeof(CurrentConfig)) as CurrentConfig;
        // The restart tests read restored values straight from the returned config, so the step
        // has to run before the config is handed back.
        Host.Step();
        return cc;
    }

    // A new run of the game: the engine starts empty and reads the saved prefs file.
    CurrentConfig Restart()
    {
        Host.Reset();
        // The path is set again after the reset, so the new run reads the file the previous run
        // saved.
        Host.PrefsFile = prefsFile;
        return NewConfig();
    }

    // One tournament race as Finish.PerformFinalRanking books it: the top cars by standing race,
    // the player finishes at playerPos, the others keep their order; then the phase moves on.
    static void TourRace(Tournament t, int playerPos, float[] times = null)
    {
        // Example for phase 0 with playerPos 2: the other top cars are taken in standing order and
        // the player is inserted third, so the two cars ahead keep places 0 and 1 and the rest
        // move down one place.
        var racing = t.DriverStanding().Take(Tournament.PHASE_CARS[t.phase]).Where(d => d != t.playerNumber).ToList();
        racing.Insert(playerPos, t.playerNumber);
        for (int pos = 0; pos < racing.Count; pos++)
            t.UpdateResult(t.drivers[racing[pos]].name, pos, times == null ? 100f + pos : times[pos]);
        // The helper advances the phase itself, after every finisher of the race is booked.
        t.phase++;
    }

    [Fact]
    public void PlayerChoicesSurviveRestart()
    {
        var cc = NewConfig();
        cc.car = CarBrand.Cadillac;
        cc.track = Track.Depot;
        cc.opponentsNumber = 2;
        cc.lapsNumber = 4;
        cc.musicVolume = 0.25f;
        cc.fxVolume = 0.9f;
        cc.difficulty = Difficulty.Hard;
        // The prefs held in memory are written to prefsFile here, and Restart then reads that file
        // in a run that starts empty.
        PlayerPrefs.Save();

        cc = Restart();
        Assert.Equal(CarBrand.Cadillac, cc.car);
        Assert.Equal(Track.Depot, cc.track);
        Assert.Equal(2, cc.opponentsNumber);
        Assert.Equal(4, cc.lapsNumber);
        // Exact float equality: the test expects each volume to come back as the same float it was
        // saved as.
        Assert.Equal(0.25f, cc.musicVolume);
        Assert.Equal(0.9f, cc.fxVolume);
        Assert.Equal(Difficulty.Hard, cc.difficulty);
    }

    [Fact]
    public void TournamentSurvivesRestartButNotAnUpdate()
    {
        var cc = NewConfig();
        cc.car = CarBrand.Bun;
        cc.difficulty = Difficulty.Easy;
        cc.tournament = new Tournament(cc);
        // The player finishes third of six in the first race.
        TourRace(cc.tournament, 2);
        cc.tournament.playerUsedPowerup = true;
        cc.SaveTournament();
        // Text and standing are taken before the restart so the asserts below can show the whole
        // tournament comes back unchanged.
        string saved = cc.tournament.ToString();
        int[] standing = cc.tournament.DriverStanding();

        var t = Restart().tournament;
        Assert.Equal(saved, t.ToString());
        Assert.Equal(standing, t.DriverStanding());
        // TourRace moved the phase from 0 to 1 before the save.
        Assert.Equal(1, t.phase);
        Assert.True(t.playerUsedPowerup);
        // A third place is within the top five of six that go on.
        Assert.True(t.PlayerQualified());
        Driver player = t.drivers[t.playerNumber];
        Assert.Equal("Player", player.name);
        Assert.False(player.isAI);
        Assert.Equal(CarBrand.Bun, player.car.brand);
        // the cars of the next races keep their brand's top speed
        Assert.All(t.drivers, d => Assert.Equal(Car.TOP_SPEED[(int)d.car.brand], d.car.topSpeed));

        // prefs of an older build drop the saved tournament
        PlayerPrefs.SetInt("All.BuildId", CurrentConfig.BUILD_ID - 1);
        // The older build id set just above already removes the tournament from a config made in
        // the same run; Restart expects the same in a new run.
        Assert.Null(NewConfig().tournament);
        Assert.Null(Restart().tournament);
    }

    [Fact]
    public void StandingQualificationAndWin()
    {
        var cc = NewConfig();

        // after the first race the top 5 of 6 go on
        var t = new Tournament(cc);
        // Fifth of six is index 4 of the standing and still goes on; sixth, below, does not.
        TourRace(t, 4);
        Assert.Equal(t.playerNumber, t.DriverStanding()[4]);
        Assert.True(t.PlayerQualified());
        t = new Tournament(cc);
        TourRace(t, 5);
        Assert.False(t.PlayerQualified());

        // equal points: the faster total time ranks first and here takes the 4th place that goes on
        t = new Tournament(cc);
        TourRace(t, 3);                                           // player 5 points in 103, next 4 in 104
        TourRace(t, 4, new[] { 100f, 101f, 102f, 103.5f, 103f }); // player +4 in 103, that one +5 in 103.5
        // Totals: the player has 5 + 4 = 9 points in 103 + 103 = 206, the other driver 4 + 5 = 9
        // points in 104 + 103.5 = 207.5, so the tie goes to the player at index 3 and the other
        // driver drops to index 4.
        int[] standing = t.DriverStanding();
        Assert.Equal(t.results[t.playerNumber].points, t.results[standing[4]].points);
        Assert.Equal(t.playerNumber, standing[3]);
        Assert.True(t.PlayerQualified());

        // a name not in the tournament books nothing
        string before = t.ToString();
        // The tournament text is compared before and after, so an unknown name must change nothing
        // at all.
        t.UpdateResult("Nobody", 0, 50f);
        Assert.Equal(before, t.ToString());

        // winning every race wins the final; after it nobody qualifies
        t = new Tournament(cc);
        for (int i = 0; i < Tournament.PHASES; i++) TourRace(t, 0);
        Assert.True(t.PlayerWon());
        Assert.False(t.PlayerQualified());
        t = new Tournament(cc);
        // Second place in every race still scores points, but the test expects no win.
        for (int i = 0; i < Tournament.PHASES; i++) TourRace(t, 1);
        Assert.False(t.PlayerWon());
    }

    [Fact]
    public void AchievementsOfARaceSurviveRestart()
    {
        var cc = NewConfig();
        cc.opponentsNumber = 5;
        // opponentsNumber is set before InitRaceSettings, because the race settings are taken from
        // the config passed in.
        cc.achievements.InitRaceSettings(cc);
        // The place is counted from zero, so place 0 is a win and is stored as best rank 1 below.
        cc.achievements.FinishedRace(Track.Canyon, CarBrand.Pickup, 0, 80f);
        string saved = cc.achievements.ToString();

        var a = Restart().achievements;
        Assert.Equal(saved, a.ToString());
        Assert.True(a.isUnlocked(Achievement.win_canyon));
        Assert.Equal(1, a.bestTrackRank[(int)Track.Canyon]);
        // Cars are indexed by brand value minus one here, as in TRIAL_DESIGNER_TIMES and
        // wonTourWithCar.
        Assert.True(a.wonQRWithCar[(int)Track.Canyon, (int)CarBrand.Pickup - 1]);
        Assert.Equal(1, a.mileageLaps);
    }

    [Fact]
    public void QuickRaceWinUnlocksItsTrack()
    {
        var cc = NewConfig();
        cc.opponentsNumber = 5;
        var a = cc.achievements;
        a.InitRaceSettings(cc);
        // Place 1 is second: the test expects rank 2 and no win achievement.
        a.FinishedRace(Track.Depot, CarBrand.Beetle, 1, 80f);
        Assert.False(a.isUnlocked(Achievement.win_depot));
        Assert.Equal(2, a.bestTrackRank[(int)Track.Depot]);

        a.InitRaceSettings(cc);
        a.FinishedRace(Track.Depot, CarBrand.Beetle, 0, 80f);
        Assert.True(a.isUnlocked(Achievement.win_depot));
        // Assert.Single with a predicate checks that exactly one track's win achievement is
        // unlocked, so a Depot win unlocks no other track's.
        Assert.Single(TrackScript.WIN_ACHIEVEMENT, a.isUnlocked);

        // One win on every track unlocks win_all_tracks, while total_domination is expected to
        // stay locked.
        foreach (Track track in Enum.GetValues(typeof(Track))) a.FinishedRace(track, CarBrand.Beetle, 0, 80f);
        Assert.True(a.isUnlocked(Achievement.win_all_tracks));
        Assert.False(a.isUnlocked(Achievement.total_domination));
    }

    [Fact]
    public void FlagsOfAnEarlierRaceDoNotCarryOver()
    {
        var cc = NewConfig();
        cc.opponentsNumber = 5;
        var a = cc.achievements;
        a.InitRaceSettings(cc);
        a.hitObstacle = true;                 // as ColDetect books it
        a.RecordStanding(6);                  // last once, as CarScript books it
        // Place 5 is last of six, after an obstacle hit and a standing of 6 were booked.
        a.FinishedRace(Track.Blight, CarBrand.Beetle, 5, 90f);
        Assert.False(a.isUnlocked(Achievement.avoid_obstacles));

        // InitRaceSettings is expected to clear the hit and the earlier standing, so this race
        // counts as free of obstacles.
        a.InitRaceSettings(cc);               // a clean race, always first
        a.RecordStanding(1);
        a.FinishedRace(Track.Blight, CarBrand.Beetle, 0, 80f);
        Assert.True(a.isUnlocked(Achievement.avoid_obstacles));
        // The standing of 6 was booked in the previous race, so last_first is not unlocked by this
        // win.
        Assert.False(a.isUnlocked(Achievement.last_first));

        cc.lapsNumber = 4;                    // always first in a 4-lap race: not after a standing of 2
        a.InitRaceSettings(cc);
        a.RecordStanding(2);
        a.RecordStanding(1);
        a.FinishedRace(Track.Blight, CarBrand.Beetle, 0, 80f);
        Assert.False(a.isUnlocked(Achievement.always_the_first));
        a.InitRaceSettings(cc);
        a.RecordStanding(1);
        a.FinishedRace(Track.Blight, CarBrand.Beetle, 0, 80f);
        Assert.True(a.isUnlocked(Achievement.always_the_first));
    }

    [Fact]
    public void TimeTrialUnderDesignerTime()
    {
        var cc = NewConfig();
        cc.gameMode = GameMode.TimeTrial;
        var a = cc.achievements;
        a.InitRaceSettings(cc);
        // Designer times are indexed by track and by brand value minus one.
        float designer = Achievements.TRIAL_DESIGNER_TIMES[(int)Track.Depot, (int)CarBrand.Bun - 1];
        // A time 0.1 s over the designer time does not unlock the achievement and 0.1 s under
        // does.
        a.FinishedRace(Track.Depot, CarBrand.Bun, 0, designer + 0.1f);
        Assert.False(a.isUnlocked(Achievement.beat_designer_depot_bun));
        a.FinishedRace(Track.Depot, CarBrand.Bun, 0, designer - 0.1f);
        Assert.True(a.isUnlocked(Achievement.beat_designer_depot_bun));
        // a lone lap is no race win
        Assert.False(a.isUnlocked(Achievement.win_depot));
        Assert.False(a.isUnlocked(Achievement.avoid_obstacles));

        foreach (CarBrand car in Enum.GetValues(typeof(CarBrand)))
        {
            // The check runs before each finish, so all_cars_trial is proved to unlock only after
            // the last brand; it needs every car on one track, not every trial.
            Assert.False(a.isUnlocked(Achievement.all_cars_trial));
            a.FinishedRace(Track.Depot, car, 0, 99f);
        }
        Assert.True(a.isUnlocked(Achievement.all_cars_trial));
        Assert.False(a.isUnlocked(Achievement.all_cars_all_trials));
    }

    [Fact]
    public void TournamentWinUnlocksTheLockedCarAndTrack()
    {
        var cc = NewConfig();
        cc.car = CarBrand.Interceptor;
        cc.track = Track.Rockies;
        // With fresh prefs the Interceptor and Rockies are locked while the Cadillac is not.
        Assert.True(Car.isLocked(cc));
        Assert.True(TrackScript.isLocked(cc));
        cc.car = CarBrand.Cadillac;
        Assert.False(Car.isLocked(cc));

        cc.gameMode = GameMode.Tournament;
        cc.tournament = new Tournament(cc);
        var a = cc.achievements;
        // tourPoints starts at 85, and the test expects tourpoints_small_time only from the second
        // race on (i > 0).
        a.tourPoints = 85;
        for (int i = 0; i < Tournament.PHASES; i++)
        {
            a.InitRaceSettings(cc);
            // For each race the settings are reset, the tournament race is booked (which advances
            // the phase), and then the achievements for that phase's track are booked.
            TourRace(cc.tournament, 0);
            a.FinishedRace(Tournament.TOUR_TRACKS[i], cc.car, 0, 100f);
            Assert.Equal(i > 0, a.isUnlocked(Achievement.tourpoints_small_time));
            Assert.Equal(i == Tournament.PHASES - 1, a.isUnlocked(Achievement.win_tournament));
        }
        Assert.True(a.isUnlocked(Achievement.qualified));
        Assert.True(a.isUnlocked(Achievement.dominate_tournament));
        // playerUsedPowerup is never set in this test, so the test expects the no-powerup
        // achievement.
        Assert.True(a.isUnlocked(Achievement.no_powerup_tournament));
        Assert.True(a.wonTourWithCar[(int)CarBrand.Cadillac - 1]);

        cc.car = CarBrand.Interceptor;
        // After the tournament win the same car and track that were locked above are unlocked.
        Assert.False(Car.isLocked(cc));
        Assert.False(TrackScript.isLocked(cc));
    }

    [Fact]
    public void FreeBuildOffersOnlyItsCarsAndTracks()
    {
        var cc = NewConfig();
        CurrentConfig.BUILD_TYPE = BuildType.Free;
        // The Where query is lazy: its lambda, which sets cc.car as a side effect, runs only when
        // Assert.Equal enumerates it on the next line, while BUILD_TYPE is still Free.
        var free = Enum.GetValues(typeof(CarBrand)).Cast<CarBrand>().Where(c => { cc.car = c; return Car.isAvailable(cc); });
        Assert.Equal(new[] { CarBrand.Beetle, CarBrand.Pickup }, free);
        var freeTracks = Enum.GetValues(typeof(Track)).Cast<Track>().Where(t => { cc.track = t; return TrackScript.isAvailable(cc); });
        Assert.Equal(new[] { Track.Blight, Track.Dockyard }, freeTracks);

        CurrentConfig.BUILD_TYPE = BuildType.Full;
        cc.car = CarBrand.Interceptor;
        cc.track = Track.Rockies;
        // In the full build both count as available even though they were locked in
        // TournamentWinUnlocksTheLockedCarAndTrack, so availability and locking are separate
        // checks.
        Assert.True(Car.isAvailable(cc));
        Assert.True(TrackScript.isAvailable(cc));
    }

    [Fact]
    public void CarStatWords()
    {
        // Joins the four stat words in power, mass, grip, top speed order.
        string Words(CarBrand b) => Car.getPowerProperty(b) + " " + Car.getMassProperty(b) + " "
            + Car.getGripProperty(b) + " " + Car.getTopSpeedProperty(b);
        Assert.Equal("Weak Light Medium Slow", Words(CarBrand.Beetle));
        Assert.Equal("Medium Heavy Strong Fast", Words(CarBrand.Ratcar));
        Assert.Equal("Strong V.Heavy Strong Slow", Words(CarBrand.Pickup));
        Assert.Equal("Medium Heavy Medium Fast", Words(CarBrand.Cadillac));
        Assert.Equal("Weak Light Weak V.Fast", Words(CarBrand.Bun));
        Assert.Equal("Medium Heavy Weak V.Fast", Words(CarBrand.Interceptor));
    }
}
