// The example's driver: starts the game at the menu, runs steps with the touches and keys of each
// command and tells what the screen shows. Public so that tests drive it in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class ExampleRunner
{
    public const float STEP = 0.02f;

    // The engine keeps its live objects to itself (GameObject.all); the host reads them.
    static readonly FieldInfo allObjects = typeof(GameObject).GetField("all", BindingFlags.NonPublic | BindingFlags.Static);

    readonly StringBuilder log = new StringBuilder();

    // Registers the levels and loads the menu (level 0), then runs its first step.
    public ExampleRunner(string prefsFile = null, bool free = false)
    {
        Host.Log = s => log.Append("log: ").Append(s).Append('\n');
        if (prefsFile != null) Host.PrefsFile = prefsFile;
        CurrentConfig.BUILD_TYPE = free ? BuildType.Free : BuildType.Full;
        MenuLevel.Register();
        RaceLevel.RegisterAll();
        Host.LoadLevel(0);
        Step(null);
    }

    public static List<GameObject> Objects()
    {
        return new List<GameObject>((List<GameObject>)allObjects.GetValue(null));
    }

    public static GameObject Find(string name)
    {
        return Objects().Find(go => go.name == name);
    }

    public static T FindComponent<T>() where T : Component
    {
        foreach (GameObject go in Objects())
            if (go.active && go.GetComponent(typeof(T)) != null) return (T)go.GetComponent(typeof(T));
        return null;
    }

    // A level loaded at the end of a step completes with its first step (Awake, Start).
    void Step(Touch[] touches)
    {
        Host.Touches = touches ?? new Touch[0];
        Host.Step();
        if (Time.timeSinceLevelLoad == 0f) Host.Step();
    }

    static int Steps(float seconds)
    {
        return Math.Max(1, (int)Math.Round(seconds / STEP));
    }

    public void Wait(float seconds)
    {
        for (int i = Steps(seconds); i > 0 && !Host.QuitRequested; i--) Step(null);
    }

    // A one-finger touch at the screen point of a tappable object in view, at a point across it
    // (0 its left edge, 1 its right edge, the middle by default): began, then ended.
    public void Tap(string name, float across = 0.5f)
    {
        Bounds b = Tappable(name).bounds;
        Vector3 right = Camera.main.transform.right;
        float width = Mathf.Abs(right.x) * b.size.x + Mathf.Abs(right.y) * b.size.y + Mathf.Abs(right.z) * b.size.z;
        Vector3 p = Camera.main.WorldToScreenPoint(b.center + right * ((across - 0.5f) * width));
        Vector2 pos = new Vector2(p.x, p.y);
        Step(new Touch[] { new Touch(0, pos, TouchPhase.Began) });
        Step(new Touch[] { new Touch(0, pos, TouchPhase.Ended) });
    }

    // A finger on a HUD button (left, right, down, fire, pause, reflip) for that long, then lifted.
    public void Hold(string button, float seconds)
    {
        MainHud hud = FindComponent<MainHud>();
        if (hud == null) throw new InvalidOperationException("no race HUD on screen");
        FieldInfo field = typeof(MainHud).GetField(button + "Button");
        if (field == null) throw new ArgumentException("no HUD button " + button + " (left, right, down, fire, pause, reflip)");
        Rect r = ((GameObject)field.GetValue(hud)).guiTexture.GetScreenRect();
        Vector2 pos = new Vector2(r.x + r.width / 2, r.y + r.height / 2);
        int n = Steps(seconds);
        for (int i = 0; i < n && !Host.QuitRequested; i++)
            Step(new Touch[] { new Touch(0, pos, i == 0 ? TouchPhase.Began : TouchPhase.Stationary) });
        Step(new Touch[] { new Touch(0, pos, TouchPhase.Ended) });
    }

    // An n-finger touch for one step, the fingers spread across the middle of the screen.
    public void Fingers(int n)
    {
        if (n < 1) throw new ArgumentException("fingers needs a count of 1 or more");
        Touch[] touches = new Touch[n];
        for (int i = 0; i < n; i++)
            touches[i] = new Touch(i, new Vector2(Screen.width * (i + 1f) / (n + 1), Screen.height / 2f), TouchPhase.Began);
        Step(touches);
    }

    public void Key(string key)
    {
        KeyCode code;
        if (key != "Escape" && key != "Menu" || !Enum.TryParse(key, out code)) throw new ArgumentException("no key " + key + " (Escape, Menu)");
        Host.KeysDown.Add(code);
        Step(null);
    }

    // The enabled collider on the Menu layer of an active object whose centre is in view.
    static Collider Tappable(string name)
    {
        foreach (Collider c in TappableColliders())
            if (c.name == name) return c;
        throw new InvalidOperationException("nothing named " + name + " to tap on screen");
    }

    static List<Collider> TappableColliders()
    {
        List<KeyValuePair<Vector3, Collider>> found = new List<KeyValuePair<Vector3, Collider>>();
        Camera cam = Camera.main;
        if (cam == null) return new List<Collider>();
        foreach (GameObject go in Objects())
        {
            Collider c = go.collider;
            if (!go.active || go.layer != Scene.MENU_LAYER || c == null || !c.enabled) continue;
            Vector3 v = cam.WorldToViewportPoint(c.bounds.center);
            if (InView(v)) found.Add(new KeyValuePair<Vector3, Collider>(v, c));
        }
        found.Sort((a, b) => Order(a.Key, b.Key));
        return found.ConvertAll(kv => kv.Value);
    }

    static bool InView(Vector3 v)
    {
        return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
    }

    // Top to bottom, then left to right.
    static int Order(Vector3 a, Vector3 b)
    {
        int rows = Math.Round(b.y * 50).CompareTo(Math.Round(a.y * 50));
        return rows != 0 ? rows : a.x.CompareTo(b.x);
    }

    // The texts on screen: enabled GUITexts of active objects and the visible TextMeshes in view.
    public static List<string> Texts()
    {
        List<KeyValuePair<Vector3, string>> found = new List<KeyValuePair<Vector3, string>>();
        Camera cam = Camera.main;
        foreach (GameObject go in Objects())
        {
            if (!go.active) continue;
            GUIText gt = go.guiText;
            if (gt != null && gt.enabled && !string.IsNullOrEmpty(gt.text) && gt.material.color.a >= 0.1f)
                found.Add(new KeyValuePair<Vector3, string>(go.transform.position, gt.text));
            TextMesh tm = go.GetComponent(typeof(TextMesh)) as TextMesh;
            Renderer r = go.renderer;
            if (tm == null || string.IsNullOrEmpty(tm.text) || r == null || !r.enabled) continue;
            if (r.sharedMaterial != null && r.sharedMaterial.color.a < 0.1f) continue;
            Vector3 v = cam == null ? Vector3.zero : cam.WorldToViewportPoint(go.transform.position);
            if (cam == null || InView(v)) found.Add(new KeyValuePair<Vector3, string>(v, tm.text));
        }
        found.Sort((a, b) => Order(a.Key, b.Key));
        return found.ConvertAll(kv => kv.Value.Trim().Replace("\t", " ").Replace("\n", " / "));
    }

    public static List<string> TappableNames()
    {
        return TappableColliders().ConvertAll(c => c.name);
    }

    public string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("level: ").Append(Application.loadedLevelName).Append('\n');
        foreach (string t in Texts()) sb.Append("text: ").Append(t).Append('\n');
        sb.Append("tap: ").Append(string.Join(" ", TappableNames())).Append('\n');
        return sb.ToString();
    }

    // One command line; gives what to print (the log of the game's host calls, level changes,
    // errors, and for show the screen).
    public string Execute(string commandLine)
    {
        string[] words = commandLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        string level = Application.loadedLevelName, shown = "";
        log.Length = 0;
        try
        {
            switch (words[0] + "/" + words.Length)
            {
                case "tap/2": Tap(words[1]); break;
                case "tap/3": Tap(words[1], Number(words[2])); break;
                case "hold/3": Hold(words[1], Number(words[2])); break;
                case "fingers/2": Fingers((int)Number(words[1])); break;
                case "key/2": Key(words[1]); break;
                case "wait/2": Wait(Number(words[1])); break;
                case "show/1": shown = Show(); break;
                default: throw new ArgumentException("commands: tap NAME [ACROSS], hold left|right|down|fire|pause|reflip SECONDS, fingers N, key Escape|Menu, wait SECONDS, show");
            }
        }
        catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is FormatException)
        {
            log.Append("error: ").Append(e.Message).Append('\n');
        }
        if (Application.loadedLevelName != level) log.Append("level: ").Append(Application.loadedLevelName).Append('\n');
        if (Host.QuitRequested) log.Append("quit\n");
        return log.ToString() + shown;
    }

    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
