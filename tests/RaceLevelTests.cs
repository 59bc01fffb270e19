// Tests of the example's race level played by touch: the player's finger on the HUD buttons (held
// left, the car runs round the loop), the computer cars drive themselves.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class RaceLevelTests : IDisposable
{
    readonly ExampleRunner runner;
    readonly CurrentConfig cc;

    public RaceLevelTests()
    {
        Host.Reset();
        runner = new ExampleRunner();
        cc = GameObject.Find("CurrentConfigHolder").GetComponent(typeof(CurrentConfig)) as CurrentConfig;
        cc.gameMode = GameMode.QuickRace;
        cc.opponentsNumber = 1;
        cc.lapsNumber = 1;
    }

    public void Dispose()
    {
        Host.Reset();
    }

    // The track's level as the menu loads it, its fly-over skipped with two fingers.
    StartScript Race(Difficulty difficulty)
    {
        cc.difficulty = difficulty;
        Application.LoadLevel(TrackScript.getTrackName(cc.track));
        runner.Wait(0.1f);
        Assert.Equal(RaceLevel.FIRST_TRACK_LEVEL + (int)cc.track, Application.loadedLevel);
        runner.Fingers(2);
        return GameObject.Find("Start").GetComponent(typeof(StartScript)) as StartScript;
    }

    // A finger on a HUD button until the condition holds.
    void HoldUntil(string button, Func<bool> until, float seconds)
    {
        for (float t = 0f; t < seconds && !until(); t += 0.5f) runner.Hold(button, 0.5f);
        Assert.True(until(), "not in " + seconds + " s holding " + button);
    }

    [Fact]
    public void QuickRaceHeldLeftReachesRanking()
    {
        cc.opponentsNumber = 2;
        StartScript ss = Race(Difficulty.Easy);
        Assert.False(ss.hasAnyoneFinished());
        HoldUntil("left", () => ss.raceFinished, 20f);
        Assert.Equal(new[] { 0, 1, 2 }, ss.finalRanks.OrderBy(n => n).ToArray());
        Assert.Equal(ss.totalTime.Min(), ss.totalTime[ss.finalRanks[0]]);
        Assert.Contains(ExampleRunner.Texts(), t => t.StartsWith("QuickRace ranking"));
        runner.Wait(2.5f);
        runner.Fingers(1);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PowerupPickedUpShowsOnFireButtonAndIsSpentWhenFired()
    {
        cc.lapsNumber = 9;
        StartScript ss = Race(Difficulty.Easy);
        CarScript player = ss.gs.playerCarScript, other = ss.gs.aiCarScripts.First(c => c != null);
        // the first powerup, on the far side of the loop from the line (for the switcher's aim)
        Func<GameObject> powerup = () => ExampleRunner.Objects().Find(go => go.name == "Powerup(Clone)" && go.collider.enabled);
        HoldUntil("left", () => powerup() != null && player.transform.position.x < 0f, 30f);
        PowerupScript ps = powerup().GetComponent(typeof(PowerupScript)) as PowerupScript;
        PowerupType type = ps.pType;
        ps.transform.position = player.transform.position;
        runner.Hold("left", 0.1f);
        GUITexture fire = ss.mh.fireButton.guiTexture;
        Assert.Equal(type, player.powerup);
        Assert.True(fire.enabled);
        Assert.Same(type == PowerupType.Elbows ? ss.mh.elbowsIcon : type == PowerupType.Switcher ? ss.mh.switcherIcon : ss.mh.jetIcon, fire.texture);

        // the elbows want a car alongside, the switcher one ahead
        if (type != PowerupType.Jet) {
            other.transform.position = player.transform.position + (type == PowerupType.Elbows ? player.transform.up * 1.3f : player.transform.right * 6f);
            other.transform.rotation = player.transform.rotation;
            other.rigidbody.velocity = player.rigidbody.velocity;
        }
        runner.Hold("fire", 0.1f);
        runner.Wait(type == PowerupType.Jet ? 6.5f : 1f);
        Assert.Equal(PowerupType.Nothing, player.powerup);
        Assert.False(fire.enabled);
        Assert.Empty(Host.Exceptions);
    }

    // The obstacles' roots: their solid bodies are on the Obstacle layer.
    static GameObject[] Obstacles()
    {
        return ExampleRunner.Objects().Where(go => go.transform.parent == null
            && go.GetComponentsInChildren(typeof(Collider)).Any(c => c.gameObject.layer == RaceLevel.OBSTACLE)).ToArray();
    }

    [Fact]
    public void ObstaclesArePlacedOnHardOnly()
    {
        Race(Difficulty.Easy);
        Assert.Empty(Obstacles());

        StartScript ss = Race(Difficulty.Hard);
        GameObject[] obstacles = Obstacles();
        Assert.Equal(CurrentConfig.OBSTACLE_NUMBER, obstacles.Length);
        GameObject[] wps = GameObject.FindGameObjectsWithTag("wp");
        // each beside a waypoint of its own, neither the first nor the last
        int[] near = obstacles.Select(o => Array.FindIndex(wps, wp => Mathf.Abs(Vector3.Dot(o.transform.position - wp.transform.position, wp.transform.right)) > 2.99f
            && (o.transform.position - wp.transform.position).magnitude < 3.01f)).ToArray();
        Assert.All(near, i => Assert.InRange(i, 1, wps.Length - 2));
        Assert.Equal(near.Length, near.Distinct().Count());
        Assert.Empty(Host.Exceptions);

        // a track whose waypoints allow no obstacle gets none
        foreach (WaypointScript w in ss.gs.wpScripts) w.disallowObstacles = new[] { true, true };
        new ObstacleManager(ss.gs.wps, ss.gs.wpScripts, (ss.GetComponent(typeof(TrackScript)) as TrackScript).obstaclePrefabs);
        Assert.Equal(obstacles.Length, Obstacles().Length);
    }

    [Fact]
    public void CarTurnedRoundGetsReflipButtonOnEasy()
    {
        StartScript ss = Race(Difficulty.Easy);
        CarScript player = ss.gs.playerCarScript;
        GUITexture reflip = ss.mh.reflipButton.guiTexture;
        runner.Hold("left", 4f);
        HoldUntil("right", () => reflip.enabled, 5f);
        runner.Hold("reflip", 0.1f);
        Assert.False(reflip.enabled);
        // put back on its wheels, stopped (setting off again)
        Assert.True(Vector3.Dot(player.transform.forward, Vector3.up) > 0.99f);
        Assert.True(player.rigidbody.velocity.magnitude < 2f);
        Assert.Empty(Host.Exceptions);

        // off the track beyond the fence, well past its waypoint: back on the loop
        Vector3 wp = ss.gs.wps[player.wpNo].transform.position;
        player.transform.position = Quaternion.Euler(0f, -60f, 0f) * wp.normalized * (RaceLevel.OUTER + 10f);
        player.iWantReflip = true;
        runner.Wait(0.02f);
        Vector3 p = player.transform.position;
        Assert.InRange(new Vector2(p.x, p.z).magnitude, RaceLevel.RADIUS - 1f, RaceLevel.RADIUS + 1f);
    }

    [Fact]
    public void DeltaGivesTheGapToTheCarOnThePlayersLapAndStaysWhenNoneIs()
    {
        StartScript ss = Race(Difficulty.Easy);
        CarScript player = ss.gs.playerCarScript, other = ss.gs.aiCarScripts.First(c => c != null);
        Checkpoint first = ss.gs.wpScripts[0].checkpoint;
        GUIText delta = GameObject.Find("DeltaText").guiText;
        // passes of the first waypoint during the countdown, the cars standing still
        first.RecordPass(other.transform, other);
        runner.Wait(0.5f);
        first.RecordPass(player.transform, player);
        Assert.Equal("+0:00.50", delta.text);
        // the other car a lap ahead, none on the player's lap
        first.RecordPass(other.transform, other);
        first.RecordPass(other.transform, other);
        runner.Wait(0.5f);
        first.RecordPass(player.transform, player);
        Assert.Equal("+0:00.50", delta.text);
    }

    [Fact]
    public void ComputerCarPassesACarAheadOnTheOtherSide()
    {
        StartScript ss = Race(Difficulty.Easy);
        CarScript player = ss.gs.playerCarScript, other = ss.gs.aiCarScripts.First(c => c != null);
        runner.Wait(5f);
        foreach (float side in new[] { 1f, -1f }) {
            // the player's car kept just ahead of it, a little to that side, its way straight on
            for (int i = 0; i < 100 && other.ai.state != AiState.Passing; i++) {
                Transform t = other.transform;
                other.currentTarget = t.position + t.right * 30f;
                player.transform.position = t.position + t.right * 2f + t.up * (0.5f * side);
                player.transform.rotation = t.rotation;
                player.rigidbody.velocity = other.rigidbody.velocity;
                runner.Wait(0.02f);
            }
            // a positive steer turns towards transform.up
            Assert.Equal(AiState.Passing, other.ai.state);
            Assert.Equal(-0.3f * side, other.ai.steer);
            player.transform.position = Vector3.zero;
            for (int i = 0; i < 100 && other.ai.state == AiState.Passing; i++) runner.Wait(0.02f);
        }
        Assert.Empty(Host.Exceptions);
    }
}
