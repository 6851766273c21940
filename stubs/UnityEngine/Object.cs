// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, and the Sprite placeholder. Unity can't run here; this plain replacement lets the
// game's scripts run under the small host in Lifecycle/Host.cs, which sends the lifecycle messages
// (Lifecycle/Lifecycle.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public class Object
{
    static int lastId;
    readonly int id = ++lastId;
    string _name = "";
    internal bool destroyed;

    public virtual string name { get => _name; set => _name = value; }
    public int GetInstanceID() => id;

    // As Unity: a destroyed object equals null.
    public static bool operator ==(Object a, Object b)
    {
        if (a is null) return b is null || b.destroyed;
        if (b is null) return a.destroyed;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => id;
    public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent);

    public static void DontDestroyOnLoad(Object target)
    {
        var go = target as GameObject ?? (target as Component)?.gameObject;
        // Any GameObject is marked, root or child, with no warning; Unity keeps only root objects
        // and warns for the others.
        if (!(go is null)) go.keep = true;
    }

    // A component (class, base class or interface) of a live scene object active in hierarchy;
    // never an asset.
    public static T FindObjectOfType<T>()
    {
        foreach (var c in Host.components)
            if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) return t;
        return default;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool asset, keep, active = true;

    public GameObject(string name, params Type[] types)
    {
        this.name = name;
        asset = Host.assetDepth > 0;
        Host.objects.Add(this);
        Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
        foreach (var t in types) AddComponent(t);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    /// <summary>
    /// Any int is stored; Unity logs an error for a layer outside 0 to 31.
    /// </summary>
    public int layer { get; set; }
    /// <summary>
    /// Any string is accepted; Unity throws when the tag is not defined in the project.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool activeSelf => active;
    public bool activeInHierarchy => !destroyed && active && (transform.parentRef is null || transform.parentRef.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (value == active || destroyed) return;
        bool was = activeInHierarchy;
        active = value;
        Lifecycle.HierarchyChanged(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type))
            return type == typeof(RectTransform) ? EnsureRect() : transform;
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (c is Graphic || c is Selectable) EnsureRect();
        if (Lifecycle.CanWake(this)) Lifecycle.WakeOne(c);
        return c;
    }

    void Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        if (!asset) Host.components.Add(c);
    }

    // UI components live on a RectTransform: it takes the plain Transform's place.
    internal RectTransform EnsureRect()
    {
        var old = transform;
        if (old is RectTransform rect) return rect;
        rect = new RectTransform { gameObject = this };
        rect.CopyState(old, null);
        rect.parentRef = old.parentRef;
        if (!(old.parentRef is null)) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rect;
        foreach (var child in old.children) child.parentRef = rect;
        rect.children.AddRange(old.children);
        components[0] = rect;
        int i = Host.components.IndexOf(old);
        if (i >= 0) Host.components[i] = rect;
        old.destroyed = true;
        return rect;
    }

    public T GetComponent<T>()
    {
        foreach (var c in components)
            if (c is T t) return t;
        return default;
    }

    public T[] GetComponents<T>()
    {
        var list = new List<T>();
        foreach (var c in components)
            if (c is T t) list.Add(t);
        return list.ToArray();
    }

    /// <summary>
    /// A tag that is not defined just gives null here; Unity throws for it.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag)
    {
        foreach (var go in Host.objects)
            if (!go.asset && go.tag == tag && go.activeInHierarchy) return go;
        return null;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();

    // Instantiate: the stand-in components copy their own state here (map: original → clone).
    internal virtual void CopyState(Component src, Func<Object, Object> map) { }
}

public class Behaviour : Component
{
    bool _enabled = true;

    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (this is MonoBehaviour mb) Lifecycle.EnabledChanged(mb);
        }
    }

    public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;

    internal override void CopyState(Component src, Func<Object, Object> map) => _enabled = ((Behaviour)src)._enabled;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, live, started, pending; // live: OnEnable sent, OnDisable not yet

    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
    public static void print(object message) => Console.WriteLine(message);
}

// A named placeholder: new Sprite("Logo") or new Sprite { name = "Logo" }.
public sealed class Sprite : Object
{
    public Sprite() { }
    public Sprite(string name) { this.name = name; }
}
