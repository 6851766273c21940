// Stand-in for the Unity engine's player loop, scene loading and Resources. Unity can't run here;
// this plain replacement lets a small host (example/, tests/) register scene builders and assets,
// step frames and inject input. Host is stand-in only: Unity has no such class.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine;

public static class Host
{
    public const float frameTime = 1f / 30f;

    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    internal static readonly List<GameObject> objects = new List<GameObject>();     // every GameObject, assets too
    internal static readonly List<Component> components = new List<Component>();  // scene objects' only
    internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
    internal static int assetDepth, frame;
    internal static double now;
    internal static string pendingScene;

    public static string sceneName { get; private set; } = "";
    public static bool quitRequested { get; internal set; }
    public static event Action<string> sceneLoaded;

    public static void RegisterScene(string name, Action build) => scenes[name] = build;
    public static void RegisterResource(string name, Object asset) => resources[name] = asset;
    internal static bool HasScene(string name) => scenes.ContainsKey(name);

    // Every GameObject made inside is an asset: no messages, not found, outlives scenes.
    public static T BuildAsset<T>(Func<T> build) where T : Object
    {
        assetDepth++;
        try { return build(); }
        finally { assetDepth--; }
    }

    public static void LoadFirstScene(string name)
    {
        if (!HasScene(name)) throw new ArgumentException("No scene registered as " + name);
        Load(name);
    }

    static bool Kept(GameObject go)
    {
        for (var t = go.transform; !(t is null); t = t.parentRef)
            if (t.gameObject.keep) return true;
        return false;
    }

    static void Load(string name)
    {
        pendingScene = null;
        foreach (var go in objects.Where(o => !o.asset && !o.destroyed && !Kept(o)).ToList())
            Lifecycle.DestroyOne(go);
        Purge();
        sceneName = name;
        Lifecycle.Build(scenes[name]);
        sceneLoaded?.Invoke(name);
    }

    static void Purge()
    {
        objects.RemoveAll(o => o.destroyed);
        components.RemoveAll(c => c.destroyed);
        pendingStart.RemoveAll(c => c.destroyed);
    }

    public static void Step()
    {
        frame++;
        now += frameTime;
        // Every step advances time by exactly frameTime, a thirtieth of a second; Unity's
        // deltaTime follows the real length of each frame.
        Time.deltaTime = frameTime;
        Input.BeginFrame();
        // Each active Rigidbody moves once per step by one frame's time, before Start and Update;
        // Unity's physics runs in fixed steps, zero or more of them per frame.
        foreach (var c in components.ToArray())
            if (c is Rigidbody rb && !rb.destroyed && rb.gameObject.activeInHierarchy) rb.Move(frameTime);
        for (int i = 0; i < pendingStart.Count; i++)
        {
            var mb = pendingStart[i];
            if (!mb.live && !mb.destroyed) continue;
            pendingStart.RemoveAt(i--);
            mb.pending = false;
            if (mb.destroyed) continue;
            mb.started = true;
            Lifecycle.Send(mb, "Start");
        }
        var behaviours = components.OfType<MonoBehaviour>().ToArray();
        foreach (var mb in behaviours)
            if (mb.started && mb.live) Lifecycle.Send(mb, "Update");
        Coroutines.Run();
        foreach (var mb in behaviours)
            if (mb.started && mb.live) Lifecycle.Send(mb, "LateUpdate");
        Input.EndFrame();
        if (pendingScene != null) Load(pendingScene);
        Purge();
    }

    public static void PressKey(KeyCode key) => Input.queuedKeys.Add(key);

    public static void MouseDown(Vector3 screenPos)
    {
        Input.queuedDown = true;
        Input.mousePosition = screenPos;
    }

    public static void MouseUp()
    {
        if (Input.queuedDown) Input.upAfter = true; // down and up before a step: held for that step
        else Input.held = false;
    }

    public static void Click(GameObject go) =>
        Pointer<IPointerClickHandler>(go, go ? (Vector2)go.transform.position : Vector2.zero, (h, e) => h.OnPointerClick(e));
    public static void PointerDown(GameObject go, Vector2 pos) => Pointer<IPointerDownHandler>(go, pos, (h, e) => h.OnPointerDown(e));
    public static void Drag(GameObject go, Vector2 pos) => Pointer<IDragHandler>(go, pos, (h, e) => h.OnDrag(e));
    public static void PointerUp(GameObject go, Vector2 pos) => Pointer<IPointerUpHandler>(go, pos, (h, e) => h.OnPointerUp(e));

    // As Unity's event system: only to an object active in hierarchy, to its enabled handlers;
    // an object without one passes the event up to its parent.
    static void Pointer<T>(GameObject go, Vector2 pos, Action<T, PointerEventData> call) where T : class
    {
        if (!go || !go.activeInHierarchy) return;
        var data = new PointerEventData { position = pos };
        for (var t = go.transform; !(t is null); t = t.parentRef)
        {
            var handlers = t.gameObject.components.Where(c => c is T && (!(c is Behaviour b) || b.enabled)).ToArray();
            if (handlers.Length == 0) continue;
            foreach (var h in handlers)
            {
                try { call(h as T, data); }
                catch (Exception e) { Lifecycle.LogException(e); }
            }
            return;
        }
    }

    public static IEnumerable<GameObject> SceneObjects() => objects.Where(o => !o.asset && !o.destroyed).ToList();

    public static GameObject Find(string name) =>
        objects.FirstOrDefault(o => !o.asset && o.name == name && o.activeInHierarchy);

    public static void Reset()
    {
        foreach (var go in objects.ToArray())
            if (!go.asset) Lifecycle.DestroyOne(go);
        foreach (var go in objects)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }
        objects.Clear();
        components.Clear();
        pendingStart.Clear();
        Coroutines.all.Clear();
        scenes.Clear();
        resources.Clear();
        Input.Clear();
        PlayerPrefs.DeleteAll();
        now = 0;
        frame = 0;
        Time.deltaTime = 0;
        quitRequested = false;
        sceneName = "";
        pendingScene = null;
        Lifecycle.building = false;
        Lifecycle.suspend = 0;
        assetDepth = 0;
    }
}

public static class Resources
{
    /// <summary>
    /// Only an asset registered with RegisterResource under exactly this path is found; Unity's
    /// Resources.Load reads from the project's Resources folders.
    /// </summary>
    public static Object Load(string path) => Host.resources.TryGetValue(path, out var asset) ? asset : null;
}
