// Tests of the race's camera fly-over (SplineController, SplineInterpolator, StartScript) and of
// the skid marks (SkidmarksScript).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SplineSkidTests : IDisposable
{
    public SplineSkidTests()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
    }

    [Fact]
    public void FlyOverPassesItsPointsInOrderShowsCaptionsAndEndsOnce()
    {
        RaceLevel.RegisterAll();
        GameObject holder = new GameObject("CurrentConfigHolder");
        UnityEngine.Object.DontDestroyOnLoad(holder);
        holder.AddComponent(typeof(CurrentConfig));
        Host.LoadLevel(TrackScript.TRACK_NAMES[0]);
        Host.Step();
        StartScript ss = GameObject.Find("Start").GetComponent(typeof(StartScript)) as StartScript;
        GameObject cam = Camera.main.gameObject;
        SplineController sc = cam.GetComponent(typeof(SplineController)) as SplineController;
        BirdCamera bird = cam.GetComponent(typeof(BirdCamera)) as BirdCamera;
        List<Vector3> points = new List<Vector3>();
        foreach (Transform t in sc.SplineRoot.transform) points.Add(t.position);
        points.Add(bird.GetInitialPosition());
        GUIText[] captions = { GameObject.Find("Caption1").guiText, GameObject.Find("Caption2").guiText };
        GUIText info = GameObject.Find("InfoText").guiText;
        Assert.True(ss.runningOverview);

        // one record per step until the callback (StartScript.ReadyForRace) ends the overview
        float start = Time.time, end = -1f;
        List<Vector3> path = new List<Vector3>();
        List<int> shown = new List<int>();
        for (int i = 0; i < 1000 && end < 0f; i++) {
            path.Add(cam.transform.position);
            int c = captions[0].enabled ? (captions[1].enabled ? 3 : 1) : (captions[1].enabled ? 2 : 0);
            if (shown.Count == 0 || shown[shown.Count - 1] != c) shown.Add(c);
            Assert.True(info.enabled);
            Host.Step();
            if (!ss.runningOverview) end = Time.time;
        }
        path.Add(cam.transform.position);

        // each point is passed (within one step's flight: the bird camera takes the last step's
        // pose over in that step) and in their order
        int last = -1;
        foreach (Vector3 p in points) {
            int nearest = 0;
            for (int i = 1; i < path.Count; i++)
                if (Vector3.Distance(path[i], p) < Vector3.Distance(path[nearest], p)) nearest = i;
            Assert.True(Vector3.Distance(path[nearest], p) < 0.5f, "point " + p + " missed");
            Assert.True(nearest > last, "point " + p + " out of order");
            last = nearest;
        }
        // the captions one after another, then none; the overview ends after Duration
        Assert.Equal(new List<int> { 1, 2 }, shown);
        Assert.InRange(end - start, sc.Duration - 0.05f, sc.Duration + 0.05f);
        Assert.False(captions[0].enabled || captions[1].enabled || info.enabled);
        Assert.True(bird.enabled);

        // the countdown that the callback started runs once: the car is engaged 3 s later
        for (int i = 0; i < 175; i++) Host.Step();
        Assert.False(ss.gs.playerCarScript.disengaged);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SkidMarksOfAStripLinkUpAndTheRingReusesItsOldestSlots()
    {
        SkidmarksScript skid = new GameObject("Skidmarks").AddComponent(typeof(SkidmarksScript)) as SkidmarksScript;
        Host.Step();
        Mesh mesh = (skid.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;

        // a strip of three marks along x: two quads, 0.3 wide across the way
        int a = skid.AddSkidMark(new Vector3(0f, 0f, 0f), 0.5f, -1);
        int b = skid.AddSkidMark(new Vector3(1f, 0f, 0f), 0.5f, a);
        int c = skid.AddSkidMark(new Vector3(2f, 0f, 0f), 0.5f, b);
        Assert.Equal(new[] { 0, 1, 2 }, new[] { a, b, c });
        Host.Step();
        Vector3[] v = mesh.vertices;
        Assert.Equal(8, v.Length);
        Assert.Equal(6 * 2, mesh.triangles.Length);
        Assert.True(Vector3.Distance(v[0], new Vector3(0f, 0.02f, -0.15f)) < 1e-4f || Vector3.Distance(v[0], new Vector3(0f, 0.02f, 0.15f)) < 1e-4f);
        Assert.Equal(0.3f, Vector3.Distance(v[6], v[7]), 4);
        Assert.Equal(2f, (v[6] + v[7]).x / 2f, 4);

        // a new strip elsewhere, then one strip filling the rest of the ring
        int d = skid.AddSkidMark(new Vector3(0f, 0f, 10f), 0.5f, -1);
        int e = skid.AddSkidMark(new Vector3(1f, 0f, 10f), 0.5f, d);
        int prev = e;
        for (int i = 5; i < SkidmarksScript.MAX_MARKS; i++) prev = skid.AddSkidMark(new Vector3(i, 0f, 20f), 0.5f, i == 5 ? -1 : prev);
        Assert.Equal(SkidmarksScript.MAX_MARKS - 1, prev);
        Host.Step();
        int segments = 2 + 1 + (SkidmarksScript.MAX_MARKS - 6);
        Assert.Equal(segments * 4, mesh.vertices.Length);

        // the ring is full: the next mark takes the oldest slot, and the first strip loses a quad
        int f = skid.AddSkidMark(new Vector3(0f, 0f, 30f), 0.5f, -1);
        int g = skid.AddSkidMark(new Vector3(1f, 0f, 30f), 0.5f, f);
        Assert.Equal(0, f);
        Assert.Equal(1, g);
        Host.Step();
        // the first strip (slots 0-2) is now only slot 2, which starts anew: its two quads go,
        // the new strip's one comes
        Assert.Equal((segments - 2 + 1) * 4, mesh.vertices.Length);
    }
}
