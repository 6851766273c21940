// Stand-in for the Unity engine's Instantiate: a deep copy of a GameObject hierarchy that carries
// the serialized fields over, as Unity's serializer would. Unity can't run here; this plain
// replacement lets the game's scripts clone the host's prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

internal static class Cloner
{
    const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        var src = original as GameObject ?? (original as Component)?.gameObject;
        if (!original || !src) throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var originals = new List<Component>();
        GameObject root;
        Lifecycle.suspend++;
        try
        {
            root = Copy(src, parent, map, originals);
            root.name = src.name + "(Clone)";
            Func<Object, Object> remap = o => !(o is null) && map.TryGetValue(o, out var c) ? c : o;
            foreach (var s in originals)
            {
                var d = (Component)map[s];
                d.CopyState(s, remap);
                if (!Lifecycle.IsStub(d.GetType())) CopyFields(s, d, remap, 0);
            }
        }
        finally { Lifecycle.suspend--; }
        if (Lifecycle.CanWake(root)) Lifecycle.Wake(root);
        return (T)map[original];
    }

    // Objects and components first (so every reference inside can be remapped), fields after.
    static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> originals)
    {
        var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        go.layer = src.layer;
        go.tag = src.tag;
        go.active = src.active;
        go.transform.Attach(parent);
        map[src] = go;
        foreach (var c in src.components)
        {
            map[c] = c is Transform ? go.transform : go.AddComponent(c.GetType());
            originals.Add(c);
        }
        foreach (var child in src.transform.children)
            Copy(child.gameObject, go.transform, map, originals);
        return go;
    }

    static bool Serialized(FieldInfo f) =>
        (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType);

    static bool Serializable(Type t)
    {
        if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
        if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
        // Nested containers such as int[][] or List<List<int>> count as serializable here and are
        // copied; Unity's serializer does not serialize jagged arrays or nested containers.
        if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
        if (Lifecycle.IsStub(t)) return t.IsValueType; // Vector3, Quaternion...
        return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
    }

    // The public and [SerializeField] fields of the game's classes (stand-in bases copy their own).
    static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth)
    {
        for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType) && !Lifecycle.IsStub(t); t = t.BaseType)
            foreach (var f in t.GetFields(Declared))
                if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), remap, depth));
    }

    static object CopyValue(object v, Func<Object, Object> remap, int depth)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return remap(o);
            case string _: return v;
            case UnityEventBase e: return e.Clone(remap);
            case Array a:
                var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), remap, depth), i);
                return array;
            case IList l:
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) list.Add(CopyValue(x, remap, depth));
                return list;
        }
        var t = v.GetType();
        if (t.IsPrimitive || t.IsEnum || Lifecycle.IsStub(t) || depth > 10) return v;
        var copy = Activator.CreateInstance(t, true); // a [Serializable] class or struct of the game
        CopyFields(v, copy, remap, depth + 1);
        return copy;
    }
}
