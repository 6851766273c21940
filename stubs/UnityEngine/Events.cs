// Stand-in for the Unity engine's events (UnityEngine.Events): UnityAction, UnityEvent and
// UnityEvent<T0>. Unity can't run here; this plain replacement lets the game's scripts run under a
// small host. Persistent calls stand for the listeners a scene file holds: the host adds them with
// AddPersistentCall (stand-in only).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

public abstract class UnityEventBase
{
    sealed record Call(Object target, MethodInfo method, bool fixedArg, object arg);

    List<Call> calls = new List<Call>();
    internal abstract Type argType { get; } // the event's argument type, or null

    public void AddPersistentCall(Object target, string method) => Add(target, method, false, null);
    public void AddPersistentCall(Object target, string method, object argument) => Add(target, method, true, argument);

    static Type Param(MethodInfo m) => m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;

    // Found by name on the target's type, any access, base classes too.
    void Add(Object target, string name, bool fixedArg, object arg)
    {
        if (target is null) throw new ArgumentNullException(nameof(target));
        var ms = new List<MethodInfo>();
        for (var t = target.GetType(); t != null; t = t.BaseType)
            ms.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
        var found = fixedArg
            ? ms.FirstOrDefault(m => Param(m) is Type p && (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg) || p.IsPrimitive && arg.GetType().IsPrimitive))
            : ms.FirstOrDefault(m => argType != null && Param(m) is Type p && p.IsAssignableFrom(argType)) ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        if (found == null) throw new ArgumentException(target.GetType().Name + " has no method " + name + " that fits this call");
        if (fixedArg && arg != null && !Param(found).IsInstanceOfType(arg))
            arg = Convert.ChangeType(arg, Param(found), CultureInfo.InvariantCulture); // e.g. int to float
        calls.Add(new Call(target, found, fixedArg, arg));
    }

    // Persistent calls run before runtime listeners.
    internal void InvokeCalls(object eventArg)
    {
        foreach (var c in calls.ToArray())
            if (c.target)
                c.method.Invoke(c.target, BindingFlags.DoNotWrapExceptions, null, Param(c.method) == null ? null : new[] { c.fixedArg ? c.arg : eventArg }, null);
    }

    // Instantiate: persistent calls copied with their objects remapped; runtime listeners dropped.
    internal UnityEventBase Clone(Func<Object, Object> remap)
    {
        var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
        copy.calls = calls.Select(c => c with { target = remap(c.target), arg = c.arg is Object o ? remap(o) : c.arg }).ToList();
        return copy;
    }
}

public class UnityEvent : UnityEventBase
{
    UnityAction listeners;
    internal override Type argType => null;
    public void AddListener(UnityAction call) => listeners += call;
    public void RemoveListener(UnityAction call) => listeners -= call;

    public void Invoke()
    {
        InvokeCalls(null);
        listeners?.Invoke();
    }
}

public class UnityEvent<T0> : UnityEventBase
{
    UnityAction<T0> listeners;
    internal override Type argType => typeof(T0);
    public void AddListener(UnityAction<T0> call) => listeners += call;
    public void RemoveListener(UnityAction<T0> call) => listeners -= call;

    public void Invoke(T0 arg0)
    {
        InvokeCalls(arg0);
        listeners?.Invoke(arg0);
    }
}
