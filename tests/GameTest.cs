// Every test starts the game as the host does (Session.Start: a fresh engine, PlayerPrefs and
// static state, the prologue loaded) and plays it through the host's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        Session.Start(7);
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Session.Run(line);
    }

    protected static GameObject Find(string name) => Host.Find(name);
    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static bool Interactable(string name) => Get<Selectable>(name).interactable;

    protected static void ToMenu() => Run("wait 3.5", "key Space", "wait 0.1");

    protected static void ToTable(string mode)
    {
        ToMenu();
        Run("click Start", "click " + mode, "wait 0.1");
    }

    /// <summary>The normal shop of a round at LevelN and the given difficulty button.</summary>
    protected static void ToNormalShop(int level = 1, string difficulty = "Easy")
    {
        ToTable("Normal");
        Run("click Level" + level, "click " + difficulty, "wait 0.1");
    }

    protected static void ToSniperShop(int level = 1)
    {
        ToTable("Sniper");
        Run("click Level" + level, "wait 0.1");
    }

    protected static MoleBehaviour[] Moles() => Host.SceneObjects()
        .Select(o => o.GetComponent<MoleBehaviour>())
        .Where(m => m != null && m.gameObject.activeInHierarchy).ToArray();

    /// <summary>Runs frames until a live mole makes the move asked (its height last frame and now).</summary>
    protected static MoleBehaviour NextMole(Func<float, float, bool> move, MoleType type = MoleType.None)
    {
        var last = new Dictionary<MoleBehaviour, float>();
        for (int i = 0; i < 3000; i++)
        {
            foreach (var mole in Moles())
            {
                if (mole.moleType != MoleType.Dead && (type == MoleType.None || mole.moleType == type)
                    && last.TryGetValue(mole, out float y) && move(y, mole.position.y))
                    return mole;
            }
            last = Moles().ToDictionary(m => m, m => m.position.y);
            Run("wait 0.03");
        }
        throw new Xunit.Sdk.XunitException("no mole moved so");
    }

    /// <summary>A mole that has just come to the top of its hole (the perfect zone opens).</summary>
    protected static MoleBehaviour WaitForMoleAtTop(MoleType type = MoleType.None) =>
        NextMole((before, now) => before < 0.5f && now == 0.5f, type);

    protected static void Tap(MoleBehaviour mole)
    {
        var p = Camera.main.WorldToScreenPoint(mole.position + Vector3.up * 0.5f);
        Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    protected static void Hit(MoleBehaviour mole, string weapon, object dataAlt = null)
    {
        EventSystem.SendEvent(new EventData { eventName = mole.name, data = weapon, dataAlt = dataAlt });
    }
}

public static class Look
{
    public static int Stars(string prefix) => Enumerable.Range(1, 5).Count(i => Host.Find(prefix + "Star" + i) != null);
}
