// Tests of the race controller (StartScript) through the example's race level: the player's car is
// driven with the arrow keys towards its next waypoint, the computer cars drive themselves.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Shares the serial "engine" collection because Host state is global.
/// </summary>
[Collection("engine")]
public class RaceTests : IDisposable
{
    readonly ExampleRunner runner;
    readonly CurrentConfig cc;

    public RaceTests()
    {
        Host.Reset();
        runner = new ExampleRunner();
        cc = GameObject.Find("CurrentConfigHolder").GetComponent(typeof(CurrentConfig)) as CurrentConfig;
        // Every test starts on Easy with the Bun, and each one sets its own game mode.
        cc.difficulty = Difficulty.Easy;
        cc.car = CarBrand.Bun;
    }

    public void Dispose()
    {
        Host.Reset();
    }

    // Loads the track's level and skips the camera fly-over with two fingers.
    StartScript Race(Track track)
    {
        Host.LoadLevel(TrackScript.getTrackName(track));
        runner.Wait(0.1f);
        StartScript ss = GameObject.Find("Start").GetComponent(typeof(StartScript)) as StartScript;
        // The fly-over is running right after the load, and a two-finger touch ends it.
        Assert.True(ss.runningOverview);
        runner.Fingers(2);
        Assert.False(ss.runningOverview);
        return ss;
    }

    // Steps the game with the player's car held towards its target until the condition holds.
    static void Drive(StartScript ss, Func<bool> until, float seconds = 120f)
    {
        // Runs at most seconds / STEP steps and stops early once the condition holds.
        for (int i = 0; i < seconds / ExampleRunner.STEP && !until(); i++)
        {
            CarScript cs = ss.gs.playerCarScript;
            Vector3 to = cs.currentTarget - cs.transform.position;
            // The sign of the cross product's y tells which side of the car the target lies on.
            // For example, right = (1,0,0) and to = (0,0,1) give y = 0*0 - 1*1 = -1, so the left
            // arrow is held. The ±0.5 dead band leaves both keys off when the target is nearly
            // straight ahead.
            float side = Vector3.Cross(cs.transform.right, to).y;
            // Keys are cleared every step, so a turn from the last step is not kept.
            Host.KeysHeld.Clear();
            if (side > 0.5f) Host.KeysHeld.Add(KeyCode.RightArrow);
            if (side < -0.5f) Host.KeysHeld.Add(KeyCode.LeftArrow);
            Host.Step();
        }
        // Cleared again so no key stays held into later waits.
        Host.KeysHeld.Clear();
        Assert.True(until(), "the race did not get there in time");
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TimeTrialLapIsTimedFromFirstCrossingAndItsGhostSaved()
    {
        cc.gameMode = GameMode.TimeTrial;
        cc.track = Track.Blight;
        StartScript ss = Race(Track.Blight);
        // A time trial has only the player's car.
        Assert.Equal(1, ss.carsNo);

        runner.Wait(3.1f); // countdown: the car starts, the clock does not
        Assert.False(ss.gs.playerCarScript.disengaged);
        // The race clock stays at 0 until the line is first crossed.
        Assert.Equal(0f, ss.raceStartTime);

        Drive(ss, () => ss.lapRecord[0] == 1, 10f);
        float crossing = Time.time;
        // The clock starts at the step where the first crossing counts lap 1.
        Assert.Equal(crossing, ss.raceStartTime, 3);

        Drive(ss, () => ss.raceFinished);
        Assert.Equal(Time.time - crossing, ss.totalTime[0], 3);
        // Total time and the lap's time record match, since the race is a single lap.
        Assert.Equal(ss.totalTime[0], ss.timeRecord[0, 0], 3);
        Assert.Equal(0, ss.finalRanks[0]);

        runner.Wait(3f); // the ghost is written a chunk a step
        // Keys have the form "TimeTrial.<track level name>.Bun", with ".time" and ".ghost"
        // suffixes.
        string prefix = "TimeTrial." + TrackScript.getTrackName(Track.Blight) + "." + CarBrand.Bun;
        Assert.Equal(ss.totalTime[0], PlayerPrefs.GetFloat(prefix + ".time"), 3);
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString(prefix + ".ghost")));
        Assert.True(cc.HasPersonalGhost());
    }

    [Fact]
    public void TimeTrialWithTheCameraOnAiFollowsThePlayer()
    {
        cc.gameMode = GameMode.TimeTrial;
        cc.trackingPlayer = false;
        StartScript ss = Race(Track.Blight);
        runner.Wait(3.1f);
        BirdCamera bird = Camera.main.GetComponent(typeof(BirdCamera)) as BirdCamera;
        // Even with trackingPlayer off, the camera in a time trial targets the player's car.
        Assert.Same(ss.gs.playerCar, bird.target);
        Assert.False(ss.gs.playerCarScript.disengaged);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TournamentRaceAddsPointsAndMovesPhaseOn()
    {
        cc.gameMode = GameMode.Tournament;
        cc.tournament = new Tournament(cc);
        StartScript ss = Race(Tournament.TOUR_TRACKS[0]);
        // The number of cars and laps come from the tournament's first phase, not from the config.
        Assert.Equal(Tournament.PHASE_CARS[0], ss.carsNo);
        Assert.Equal(Tournament.LAPS_NO, ss.lapsNo);

        Drive(ss, () => ss.raceFinished, 240f);
        // Every car gets a distinct rank from 0 to carsNo - 1.
        Assert.Equal(Enumerable.Range(0, ss.carsNo), ss.finalRanks.OrderBy(n => n));
        Assert.Equal(1, cc.tournament.phase);
        Assert.True(cc.finishedTournamentRace);
        // The points handed out add up to the first carsNo scoring entries, so each place scores
        // once.
        Assert.Equal(Tournament.SCORING.Take(ss.carsNo).Sum(), cc.tournament.results.Sum(r => r.points));
        // saved for the next phase
        Assert.Equal(1, new Tournament(PlayerPrefs.GetString("All.Tournament")).phase);
    }

    [Fact]
    public void LapCutShortIsNotCounted()
    {
        cc.gameMode = GameMode.QuickRace;
        cc.opponentsNumber = 1;
        cc.lapsNumber = 2;
        StartScript ss = Race(Track.Blight);
        CarScript player = ss.gs.playerCarScript;
        // carNumber indexes lapRecord, timeRecord and totalTime.
        int n = player.carNumber;

        // At waypoint 2 the car has crossed the line once, so lap 1 is recorded.
        Drive(ss, () => player.wpNo == 2, 20f);
        Assert.Equal(1, ss.lapRecord[n]);

        // back before the line, most waypoints of the lap not passed, and over it again
        Transform line = ss.transform;
        // The car is put 6 units before the line and half a unit up, moving at 5 along line.right
        // towards it.
        player.transform.position = line.position - line.right * 6f + Vector3.up * 0.5f;
        player.transform.rotation = line.rotation;
        player.transform.Rotate(Vector3.right, 270);
        player.rigidbody.velocity = line.right * 5f;
        Drive(ss, () => player.onStart, 5f);
        // onStart going true and then false is one crossing of the line.
        Drive(ss, () => !player.onStart, 5f);
        Assert.Equal(1, ss.lapRecord[n]);
        Assert.Equal(0f, ss.timeRecord[n, 0]);
        // The short lap leaves no lap time and no total time.
        Assert.Equal(0f, ss.totalTime[n]);

        // a full lap from there counts
        Drive(ss, () => ss.lapRecord[n] == 2, 60f);
        Assert.True(ss.timeRecord[n, 0] > 0f);
    }
}
