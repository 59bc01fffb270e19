// Scene building for the example's levels: placeholder objects, buttons and texts (no game logic).
using System;
using UnityEngine;

public static class Scene
{
    public const int MENU_LAYER = 12;

    // An object under parent (or a root) at a world position and rotation.
    public static GameObject Obj(string name, Transform parent, Vector3 position, Quaternion rotation)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        go.transform.rotation = rotation;
        return go;
    }

    public static GameObject Obj(string name, Transform parent)
    {
        return Obj(name, parent, parent == null ? Vector3.zero : parent.position, parent == null ? Quaternion.identity : parent.rotation);
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return (T)go.AddComponent(typeof(T));
    }

    // Placeholder art: an empty mesh (or a flat quad of w x h) with a material.
    public static MeshRenderer Visual(GameObject go, float w = 0f, float h = 0f)
    {
        Add<MeshFilter>(go).mesh = w > 0f ? Quad(w, h) : new Mesh();
        MeshRenderer r = Add<MeshRenderer>(go);
        r.material = new Material();
        return r;
    }

    // A quad in the xy plane: vertices 0 and 2 on its right edge, 1 and 3 on its left edge.
    public static Mesh Quad(float w, float h)
    {
        Mesh m = new Mesh();
        m.vertices = new Vector3[] { new Vector3(w / 2, -h / 2, 0), new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, h / 2, 0), new Vector3(-w / 2, h / 2, 0) };
        m.uv = new Vector2[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1) };
        return m;
    }

    public static TextMesh Text(string name, Transform parent, Vector3 position, Quaternion rotation, string text)
    {
        GameObject go = Obj(name, parent, position, rotation);
        Add<MeshRenderer>(go).material = new Material();
        TextMesh tm = Add<TextMesh>(go);
        tm.text = text;
        return tm;
    }

    // A tappable button: w x h facing along rotation's forward, a collider on the Menu layer
    // (a MeshCollider where the scripts look one up, else a BoxCollider), placeholder art.
    public static T Button<T>(string name, Transform parent, Vector3 position, Quaternion rotation, float w, float h, bool meshCollider = false) where T : Component
    {
        GameObject go = Obj(name, parent, position, rotation);
        go.layer = MENU_LAYER;
        go.transform.localScale = new Vector3(w, h, 0.5f);
        Visual(go);
        if (meshCollider) Add<MeshCollider>(go); else Add<BoxCollider>(go);
        return typeof(T) == typeof(Transform) ? go.transform as T : Add<T>(go);
    }

    public static AudioSource Audio(GameObject go, string clip)
    {
        AudioSource a = Add<AudioSource>(go);
        a.clip = new AudioClip(clip, 1f);
        a.playOnAwake = false;
        return a;
    }

    // The main camera: tagged MainCamera, with its music source and LevelMusic.
    public static GameObject MainCamera(Vector3 position, Quaternion rotation)
    {
        GameObject cam = Obj("Main Camera", null, position, rotation);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<AudioListener>(cam);
        AudioSource music = Add<AudioSource>(cam);
        music.clip = new AudioClip("music", 60f);
        music.loop = true;
        Add<LevelMusic>(cam);
        return cam;
    }
}
