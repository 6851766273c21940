// Stand-in for the Unity engine's coroutines (Coroutine, WaitForSeconds, WaitWhile). Unity can't
// run here; this plain replacement runs the game's coroutines once a frame under the host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public abstract class CustomYieldInstruction
{
    public abstract bool keepWaiting { get; }
}

public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object wait;       // what it yielded
    internal int frame;         // the frame it yielded in
    internal double until;      // WaitForSeconds: resume at this time
    internal bool done;         // ended or stopped
    internal Coroutine waiter;  // a coroutine waiting for this one
}

internal static class Coroutines
{
    internal static readonly List<Coroutine> all = new List<Coroutine>();

    // Runs at once up to the first yield.
    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!owner.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, routine = routine };
        all.Add(co);
        Advance(co);
        return co;
    }

    static void Advance(Coroutine co)
    {
        bool more;
        try { more = co.routine.MoveNext(); }
        catch (Exception e) { Lifecycle.LogException(e); more = false; }
        if (co.done) return; // stopped meanwhile (its object was deactivated)
        if (!more)
        {
            co.done = true;
            if (co.waiter != null && Ready(co.waiter)) Advance(co.waiter);
            return;
        }
        var y = co.routine.Current;
        co.frame = Host.frame;
        co.wait = y;
        if (y is WaitForSeconds w) co.until = Host.now + w.seconds;
        else if (y is IEnumerator nested) co.wait = Start(co.owner, nested);
        if (co.wait is Coroutine child) child.waiter = co;
    }

    // A yield made in frame N is first looked at in frame N + 1.
    static bool Ready(Coroutine co)
    {
        if (co.done || Host.frame <= co.frame) return false;
        switch (co.wait)
        {
            case WaitForSeconds _: return Host.now >= co.until - 1e-5;
            case Coroutine c: return c.done;
            case CustomYieldInstruction y:
                try { return !y.keepWaiting; }
                catch (Exception e) { Lifecycle.LogException(e); return true; }
            default: return true;
        }
    }

    internal static void Run()
    {
        foreach (var co in all.ToArray())
            if (Ready(co)) Advance(co);
        all.RemoveAll(c => c.done);
    }

    internal static void StopAll(MonoBehaviour owner)
    {
        foreach (var co in all)
            if (ReferenceEquals(co.owner, owner)) co.done = true;
    }
}
