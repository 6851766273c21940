// Stand-in for the Unity engine's script lifecycle: the messages Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable and OnDestroy, found by name on the script's class and its bases whatever
// their access, as Unity does. Unity can't run here; this plain replacement lets the game's
// scripts run under the small host in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

internal static class Lifecycle
{
    internal static int suspend;      // > 0 while Instantiate copies: no messages yet
    internal static bool building;    // a scene's builder is running: messages wait for its end
    static readonly Assembly stubs = typeof(Lifecycle).Assembly;
    static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static bool IsStub(Type t) => t.Assembly == stubs;

    internal static bool CanWake(GameObject go) => suspend == 0 && !building && !go.asset && go.activeInHierarchy;

    static MethodInfo Find(Type type, string name)
    {
        if (found.TryGetValue((type, name), out var m)) return m;
        for (var t = type; t != null && !IsStub(t) && m == null; t = t.BaseType)
            m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
        return found[(type, name)] = m;
    }

    internal static void Send(MonoBehaviour mb, string message)
    {
        var m = Find(mb.GetType(), message);
        if (m == null) return;
        try
        {
            if (m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null) is IEnumerator routine)
                mb.StartCoroutine(routine); // IEnumerator Start()
        }
        catch (Exception e) { LogException(e); }
    }

    // As Unity, an exception in a script is printed and the frame goes on.
    internal static void LogException(Exception e) => Console.WriteLine(e);

    // Awake (once) then OnEnable, when its object is active in hierarchy.
    internal static void WakeOne(Component c)
    {
        if (!(c is MonoBehaviour mb) || mb.destroyed || mb.gameObject.asset || !mb.gameObject.activeInHierarchy) return;
        if (!mb.awoken)
        {
            mb.awoken = true;
            Send(mb, "Awake");
        }
        if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
    }

    static void Enable(MonoBehaviour mb)
    {
        mb.live = true;
        if (!mb.started && !mb.pending)
        {
            mb.pending = true;
            Host.pendingStart.Add(mb);
        }
        Send(mb, "OnEnable");
    }

    static void Disable(MonoBehaviour mb)
    {
        mb.live = false;
        Send(mb, "OnDisable");
    }

    internal static void EnabledChanged(MonoBehaviour mb)
    {
        if (suspend > 0 || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
        if (mb.enabled && !mb.live) Enable(mb);
        else if (!mb.enabled && mb.live) Disable(mb);
    }

    // After SetActive or SetParent: wake or put to sleep what changed state.
    internal static void HierarchyChanged(GameObject go, bool was)
    {
        if (suspend > 0 || go.asset) return;
        bool now = go.activeInHierarchy;
        if (now && !was && !building) Wake(go);
        else if (was && !now) Sleep(go);
    }

    internal static void Wake(GameObject go)
    {
        foreach (var c in go.components.ToArray()) WakeOne(c);
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.active) Wake(child.gameObject);
    }

    static void Sleep(GameObject go)
    {
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) Disable(mb);
                Coroutines.StopAll(mb);
            }
            else if (c is Rigidbody rb) rb.velocity = Vector3.zero;
        }
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.active) Sleep(child.gameObject);
    }

    // One object (not its children): OnDisable, OnDestroy, then it reads as null.
    internal static void DestroyOne(GameObject go)
    {
        if (go.destroyed) return;
        foreach (var c in go.components.ToArray())
            if (c is MonoBehaviour mb && mb.live) Disable(mb);
        foreach (var c in go.components.ToArray())
            if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
        foreach (var c in go.components)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
        }
        go.destroyed = true;
        go.transform.parentRef?.children.Remove(go.transform);
    }

    // A scene's builder makes every object; then Awake/OnEnable in creation order, for what is
    // active in hierarchy and not yet awake or enabled.
    internal static void Build(Action builder)
    {
        building = true;
        try { builder(); }
        finally { building = false; }
        foreach (var c in Host.components.ToArray()) WakeOne(c);
    }
}
