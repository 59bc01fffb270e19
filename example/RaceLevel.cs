// The six track levels, one shared layout: a round loop driven anticlockwise seen from above, its
// start line, waypoints and grid, the race HUD, cameras and the prefabs the race scripts clone.
// Its waypoints are passed by any drive round the loop's centre, so a finger held on the left
// button from the start (a car's tightest circle, a little off the centre, inside the racing line
// of the computer cars) runs the laps.
using UnityEngine;

public static class RaceLevel
{
    // level indexes: 0 the menu, 1 the loading screen, then the tracks in TrackScript.TRACK_NAMES order
    public const int FIRST_TRACK_LEVEL = 2;
    // the racing line's radius, the reach of the line and waypoint triggers, the grid's radius
    public const float RADIUS = 20f, OUTER = 35f, GRID = 6f;
    public const int WAYPOINTS = 16;
    // the first and last waypoints' angles, the line at 0
    public const float FIRST_WP = 5f, LAST_WP = 330f;
    public const int CAR = 8, COLLISIONS = 9, START = 11, OBSTACLE = 15;

    public static void RegisterAll()
    {
        for (int i = 0; i < TrackScript.TRACK_NAMES.Length; i++)
            Host.RegisterLevel(FIRST_TRACK_LEVEL + i, TrackScript.TRACK_NAMES[i], Build);
    }

    // A point of the loop's centre line, at an angle (degrees, anticlockwise from +x), raised by y.
    static Vector3 OnLoop(float angle, float radius, float y)
    {
        float a = angle * Mathf.Deg2Rad;
        return new Vector3(radius * Mathf.Cos(a), y, radius * Mathf.Sin(a));
    }

    // Facing the way of travel there: right along the loop, up to the sky.
    static Quaternion Travel(float angle)
    {
        return Quaternion.Euler(0f, -angle - 90f, 0f);
    }

    public static void Build()
    {
        GameObject cam = Scene.MainCamera(new Vector3(0f, 40f, -40f), Quaternion.Euler(45f, 0f, 0f));
        Scene.Add<BirdCamera>(cam);
        Scene.Add<SplineInterpolator>(cam);
        SplineController sc = Scene.Add<SplineController>(cam);
        sc.regularFont = sc.smallFont = new Font();
        sc.regularFontMaterial = sc.smallFontMaterial = new Material();
        sc.SplineRoot = Scene.Obj("CameraPath", null);
        for (int i = 0; i < 4; i++) {
            Vector3 p = OnLoop(i * 90f - 30f, RADIUS + 25f, 15f);
            Scene.Obj("Point" + i, sc.SplineRoot.transform, p, Quaternion.LookRotation(-p));
        }
        sc.OverviewText = Scene.Obj("OverviewText", null);
        Caption(sc.OverviewText.transform, "Caption1", 0.1f, 0.8f, "<PLAYER> on the grid");
        Caption(sc.OverviewText.transform, "Caption2", 0.1f, 0.8f, "Race for the line!");
        Caption(sc.OverviewText.transform, "InfoText", 0.1f, 0.1f, "Tap with two fingers to skip");

        GameObject minimap = Scene.Obj("MinimapCamera", null, new Vector3(0f, 100f, 0f), Quaternion.Euler(90f, 0f, 0f));
        Scene.Add<Camera>(minimap).fieldOfView = 30f;

        GameObject start = Scene.Obj("Start", null, OnLoop(0f, RADIUS, 0f), Travel(0f));
        start.layer = START;
        Sector(start, 0.5f, 0.5f);
        TrackScript ts = Scene.Add<TrackScript>(start);
        ts.obstaclePrefabs = new GameObject[] { Obstacle("Barrels"), Obstacle("Crates") };
        GridScript gs = Scene.Add<GridScript>(start);
        gs.ghostCarPrefab = gs.ghostGhostPrefab = Ghost();
        gs.carBrandPrefabs = new GameObject[6];
        gs.ghostMaterials = new Material[6];
        gs.ghostMeshes = new Mesh[6];
        for (int b = 1; b <= 6; b++) {
            gs.carBrandPrefabs[b - 1] = Car((CarBrand) b);
            gs.ghostMaterials[b - 1] = new Material();
            gs.ghostMeshes[b - 1] = new Mesh();
        }
        StartScript ss = Scene.Add<StartScript>(start);
        ss.finishAudio = Scene.Audio(start, "finish");
        ss.timewarpRunningClip = new AudioClip("timewarp", 1f);
        ss.powerupPrefab = Powerup();
        ss.elbowsEffectPrefab = ElbowsEffect();
        ss.switcherEffectPrefab = SwitcherEffect();
        ss.mh = Hud();
        GameObject skid = Scene.Obj("Skidmarks", null);
        ss.skidmarksScript = Scene.Add<SkidmarksScript>(skid);
        Scene.Add<MeshRenderer>(skid).material = new Material();
        ss.skidmarksScript.skidClips = new AudioClip[] { new AudioClip("skid1", 1f), new AudioClip("skid2", 1f) };
        ss.skidSmokeEmitter = Scene.Add<ParticleEmitter>(Scene.Obj("SkidSmoke", null));
        ss.skidSmokeEmitter.emit = false;
        ss.skidSmokeEmitter.minEmission = 10f;
        ss.skidSmokeEmitter.maxEmission = 20f;
        ss.skidSmokeEmitter.minEnergy = 0.5f;
        ss.skidSmokeEmitter.maxEnergy = 1f;
        ss.skidSmokeEmitter.minSize = 0.5f;
        ss.skidSmokeEmitter.maxSize = 1f;
        ss.skidSmokeEmitter.localVelocity = new Vector3(0f, 0f, 1f);

        // waypoints named in travel order, the line between the last and the first (nearer to the
        // first); each trigger reaches from the loop's centre far outwards, so that any drive round
        // the centre passes them all in turn, and forwards past the next waypoint, so that a car on
        // its way to that one is within the bounds of the one it passed (the reflip puts it there);
        // none reaches back behind its waypoint, where a car passing the centre would leave it
        // backwards and be sent back a waypoint
        for (int i = 0; i < WAYPOINTS; i++) {
            float a = FIRST_WP + i * (LAST_WP - FIRST_WP) / (WAYPOINTS - 1);
            float next = i < WAYPOINTS - 1 ? a + (LAST_WP - FIRST_WP) / (WAYPOINTS - 1) : FIRST_WP + 360f;
            GameObject wp = Scene.Obj("wp" + i.ToString("00"), null, OnLoop(a, RADIUS, 0f), Travel(a));
            wp.tag = "wp";
            Sector(wp, 0f, (OnLoop(next, RADIUS, 0f) - wp.transform.position).magnitude * 3f);
            Scene.Add<WaypointScript>(wp).disallowObstacles = new bool[0];
        }
        // an island in the middle and a fence round the outside, for the reflip of a car that is not
        // within a waypoint: it goes half way between them (raycasts see triggers, cars pass)
        Wall("Island", Vector3.zero, Quaternion.identity, new Vector3(12f, 4f, 12f));
        for (int i = 0; i < 24; i++)
            Wall("Fence" + i, OnLoop(i * 15f, OUTER + 1f, 0f), Travel(i * 15f), new Vector3(10f, 4f, 1f));
        // grid positions before the line, in single file round the centre: from each, the tightest
        // circle goes round the centre with room to spare
        for (int i = 0; i < 6; i++) {
            float a = -30f - 30f * i;
            Scene.Obj("pos" + i, null, OnLoop(a, GRID, 0.5f), Travel(a)).tag = "pos";
        }
    }

    // On the Collisions layer, which the reflip's raycasts look for.
    static void Wall(string name, Vector3 position, Quaternion rotation, Vector3 size)
    {
        GameObject wall = Scene.Obj(name, null, position, rotation);
        wall.layer = COLLISIONS;
        BoxCollider box = Scene.Add<BoxCollider>(wall);
        box.isTrigger = true;
        box.size = size;
    }

    // A trigger across the loop from its centre (the object's z points there) to OUTER.
    static void Sector(GameObject go, float back, float ahead)
    {
        BoxCollider box = Scene.Add<BoxCollider>(go);
        box.isTrigger = true;
        box.center = new Vector3((ahead - back) / 2f, 0f, RADIUS - OUTER / 2f);
        box.size = new Vector3(back + ahead, 4f, OUTER);
    }

    // A caption of the fly-over, shown by the spline interpolator.
    static void Caption(Transform parent, string name, float x, float y, string text)
    {
        Text(parent, name, x, y, text).enabled = false;
    }

    static GUIText Text(Transform parent, string name, float x, float y, string text)
    {
        GUIText t = Scene.Add<GUIText>(Scene.Obj(name, parent, new Vector3(x, y, 0f), Quaternion.identity));
        t.text = text;
        return t;
    }

    // A HUD button: a GUITexture placed by MainHud's pixel insets from its viewport corner.
    static GameObject Button(Transform parent, string name, float x, float y)
    {
        GameObject b = Scene.Obj(name, parent, new Vector3(x, y, 0f), Quaternion.identity);
        b.transform.localScale = Vector3.zero;
        Scene.Add<GUITexture>(b).texture = Tex(name);
        return b;
    }

    static Texture Tex(string name)
    {
        Texture2D t = new Texture2D(128, 128);
        t.name = name;
        return t;
    }

    static MainHud Hud()
    {
        GameObject hud = Scene.Obj("MainHud", null);
        Transform h = hud.transform;
        Text(h, "CountdownLabelText", 0.4f, 0.65f, "Get ready");
        Text(h, "CountdownText", 0.48f, 0.55f, "3");
        Text(h, "PowerupCollectionText", 0.35f, 0.75f, "");
        GameObject timers = Scene.Obj("TimersSection", h);
        Text(timers.transform, "StandingLabelText", 0.02f, 0.98f, "Pos");
        Text(timers.transform, "StandingText", 0.1f, 0.98f, "");
        Text(timers.transform, "LapLabelText", 0.02f, 0.92f, "Lap");
        Text(timers.transform, "LapText", 0.1f, 0.92f, "");
        Text(timers.transform, "TimerText", 0.42f, 0.98f, "");
        Text(timers.transform, "DeltaText", 0.42f, 0.92f, "");
        Text(timers.transform, "GhostText", 0.75f, 0.98f, "");
        GameObject ranking = Scene.Obj("RankingSection", h);
        Text(ranking.transform, "RankingTopText", 0.1f, 0.9f, "");
        Text(ranking.transform, "RankingPosText", 0.1f, 0.8f, "");
        Text(ranking.transform, "RankingTimeText", 0.6f, 0.8f, "");
        Text(ranking.transform, "RankingPtsText", 0.8f, 0.8f, "");
        Text(ranking.transform, "RankingBottomText", 0.1f, 0.25f, "");
        GameObject steering = Scene.Obj("SteeringSection", h);
        MainHud mh = Scene.Add<MainHud>(hud);
        mh.leftButton = Button(steering.transform, "LeftButton", 0f, 0f);
        mh.downButton = Button(steering.transform, "DownButton", 0.5f, 0f);
        mh.rightButton = Button(steering.transform, "RightButton", 1f, 0f);
        mh.fireButton = Button(steering.transform, "FireButton", 1f, 0f);
        mh.reflipButton = Button(steering.transform, "ReflipButton", 0f, 0f);
        mh.pauseButton = Button(h, "PauseButton", 0f, 0f);
        // the pause menus, 512 px high, their entries from the top edge, which is on the screen: the
        // screen's middle is on the big menu's second entry (restart) and the small one's (main menu)
        mh.inGameButton = Button(h, "InGameButton", 0.5f, -0.49f);
        mh.bigInGameButton = Button(h, "BigInGameButton", 0.5f, -0.49f);
        mh.rankingSection = ranking;
        mh.steeringSection = steering;
        mh.timersSection = timers;
        mh.elbowsIcon = Tex("elbows");
        mh.switcherIcon = Tex("switcher");
        mh.jetIcon = Tex("jet");
        mh.timeWarpIcon = Tex("timewarp");
        mh.regularFont = new Font();
        mh.smallFont = new Font();
        mh.smallTimerFont = new Font();
        ranking.SetActiveRecursively(false);
        return mh;
    }

    // A car per brand: its body along its own x (the way it drives), z up once the grid turns it
    // upright, the wheels turned so that their axles lie along the body's y.
    static GameObject Car(CarBrand brand)
    {
        GameObject car = new GameObject("Car" + brand);
        car.tag = "aicar";
        car.layer = CAR;
        BoxCollider body = Scene.Add<BoxCollider>(car);
        body.center = new Vector3(0f, 0f, 0.2f);
        body.size = new Vector3(2f, 1.2f, 1.4f);
        Scene.Add<Rigidbody>(car);
        CarScript cs = Scene.Add<CarScript>(car);
        cs.skidAudio = Loop(car, "skid");
        cs.engineStartAudio = Scene.Audio(car, "engine start");
        Scene.Add<AiScript>(car);
        ColDetect cd = Scene.Add<ColDetect>(car);
        cd.collCollAudio = Scene.Audio(car, "crash");
        cd.collCarAudio = Scene.Audio(car, "bump");
        Scene.Add<EngineSound>(car).F = new AudioClip("engine", 1f);
        Scene.Add<FastCollisions>(car);
        Transform t = car.transform;
        Quaternion axles = Quaternion.LookRotation(Vector3.right, Vector3.forward);
        cs.frontWheels = new Transform[] { Wheel(t, "WheelFL", 0.7f, -0.5f, axles), Wheel(t, "WheelFR", 0.7f, 0.5f, axles) };
        cs.rearWheels = new Transform[] { Wheel(t, "WheelRL", -0.7f, -0.5f, axles), Wheel(t, "WheelRR", -0.7f, 0.5f, axles) };
        GameObject pointer = Scene.Obj("MinimapPointer", t, new Vector3(0f, 0f, 1f), Quaternion.identity);
        pointer.transform.localScale = new Vector3(3f, 3f, 1f);
        Scene.Visual(pointer);
        cs.minimapPointer = pointer.transform;
        CarLabelScript labs = Scene.Add<CarLabelScript>(car);
        labs.label = Scene.Add<GUIText>(Scene.Obj("Label", t));
        labs.background = Scene.Add<GUITexture>(Scene.Obj("LabelBackground", t));
        labs.background.texture = Tex("label");
        return Host.Prefab(car);
    }

    static Transform Wheel(Transform car, string name, float x, float y, Quaternion axles)
    {
        GameObject w = Scene.Obj(name, car, new Vector3(x, y, -0.25f), axles);
        w.layer = CAR;
        Scene.Add<WheelCollider>(w).radius = 0.25f;
        return w.transform;
    }

    static AudioSource Loop(GameObject go, string clip)
    {
        AudioSource a = Scene.Audio(go, clip);
        a.loop = true;
        return a;
    }

    static GameObject Ghost()
    {
        GameObject ghost = new GameObject("GhostCar");
        Scene.Visual(ghost);
        Scene.Visual(Scene.Obj("MinimapPointer", ghost.transform, new Vector3(0f, 0f, 1f), Quaternion.identity));
        return Host.Prefab(ghost);
    }

    static GameObject Powerup()
    {
        GameObject p = new GameObject("Powerup");
        BoxCollider box = Scene.Add<BoxCollider>(p);
        box.isTrigger = true;
        box.size = new Vector3(2.5f, 3f, 2.5f);
        Animation anim = Scene.Add<Animation>(p);
        AnimationClip rotate = new AnimationClip("Rotate", 2f);
        rotate.wrapMode = WrapMode.Loop;
        anim.AddClip(rotate, "Rotate");
        AnimationClip enlarge = new AnimationClip("Enlarge", 0.5f);
        AnimationEvent collected = new AnimationEvent();
        collected.functionName = "Collected";
        collected.time = 0.5f;
        enlarge.AddEvent(collected);
        anim.AddClip(enlarge, "Enlarge");
        Scene.Audio(p, "pickup");
        PowerupScript ps = Scene.Add<PowerupScript>(p);
        ps.elbowsMarker = Marker(p, "ElbowsMarker");
        ps.switcherMarker = Marker(p, "SwitcherMarker");
        ps.jetMarker = Marker(p, "JetMarker");
        ps.elbowsActiveClip = new AudioClip("elbows", 1f);
        ps.switcherActiveClip = new AudioClip("switcher", 1f);
        ps.jetRunningClip = new AudioClip("jet", 1f);
        return Host.Prefab(p);
    }

    static Transform Marker(GameObject powerup, string name)
    {
        GameObject m = Scene.Obj(name, powerup.transform);
        Scene.Visual(m).enabled = false;
        return m.transform;
    }

    static GameObject ElbowsEffect()
    {
        GameObject e = new GameObject("ElbowsEffect");
        Scene.Visual(e);
        Scene.Add<Animation>(e).AddClip(new AnimationClip("Hit", 0.5f), "Hit");
        Scene.Audio(e, "elbow hit");
        return Host.Prefab(e);
    }

    static GameObject SwitcherEffect()
    {
        GameObject e = new GameObject("SwitcherEffect");
        Scene.Add<LineRenderer>(e).material = new Material();
        Scene.Audio(e, "switch");
        return Host.Prefab(e);
    }

    // An obstacle: its sound on the root, its solid body a child on the Obstacle layer.
    static GameObject Obstacle(string name)
    {
        GameObject o = new GameObject(name);
        Scene.Audio(o, "obstacle hit");
        GameObject body = Scene.Obj("Body", o.transform);
        body.layer = OBSTACLE;
        Scene.Add<BoxCollider>(body).size = new Vector3(1.5f, 2f, 1.5f);
        Scene.Visual(body);
        return Host.Prefab(o);
    }
}
