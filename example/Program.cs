// The host that does Unity's part: builds the scenes Unity's scene files would hold, runs frames,
// takes typed input. This file holds the options, the session and the command loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// A non-numeric value after --seed is ignored, and the last valid one wins. The loop ends on
    /// quit or at end of input.
    /// </summary>
    static void Main(string[] args)
    {
        int? seed = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int s)) seed = s;
        }
        Session.Start(seed);
        string line;
        // quitRequested is checked before ReadLine, so no further line is consumed after the game
        // quits.
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Piped scripts echo their commands, so the output reads as a transcript.
            if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            Session.Run(line);
        }
    }
}

public static class Session
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Taken once, on the first Start. For reference fields the stored value is the same object, so
    /// changes made inside that object carry over into later starts.
    /// </summary>
    static List<(FieldInfo field, object value)> statics;
    static bool fresh; // a scene was loaded and hasn't had a frame yet
    /// <summary>
    /// Commands that send input or read the screen. A new scene needs its first frame before any of
    /// them.
    /// </summary>
    static readonly string[] Settling = { "key", "click", "press", "drag", "release", "slide", "tap", "hold", "send", "show", "prefs" };

    /// <summary>A fresh start, as launching the app: engine reset, the game's static state as at
    /// load, scenes and assets registered, the prologue loaded.</summary>
    public static void Start(int? seed = null)
    {
        // The snapshot is taken before the first reset, so it holds the values as they were at
        // load.
        if (statics == null) statics = GameStatics();
        Host.Reset();
        foreach (var (field, value) in statics) field.SetValue(null, value);
        // Seeded after the reset and before scenes and assets are built, so any random draws made
        // while building follow the seed.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Application.version = "1.0";
        Scenes.Register();
        Assets.Build();
        // Removing the handler first keeps repeated Starts from subscribing twice.
        Host.sceneLoaded -= OnSceneLoaded;
        Host.sceneLoaded += OnSceneLoaded;
        Host.LoadFirstScene("Scene_Prologue");
    }

    static void OnSceneLoaded(string name)
    {
        fresh = true;
        Console.WriteLine("-- " + name);
    }

    static List<(FieldInfo, object)> GameStatics()
    {
        var list = new List<(FieldInfo, object)>();
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
        {
            // Static fields of an open generic type cannot be read, and GetValue would throw.
            if (type.ContainsGenericParameters) continue;
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants cannot be set, and readonly fields keep their load value anyway.
                if (!f.IsLiteral && !f.IsInitOnly) list.Add((f, f.GetValue(null)));
            }
        }
        return list;
    }

    /// <summary>One typed command; see DESIGN §6.</summary>
    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        // Everything after '#' is dropped, so an argument can never contain '#'.
        if (hash >= 0) line = line.Substring(0, hash);
        // A null separator array splits on any whitespace.
        var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // As in Unity, input and the screen reach a new scene only after its first frame (Starts).
        if (fresh && Array.IndexOf(Settling, a[0]) >= 0) Frames(1);
        // Too few arguments surface as IndexOutOfRangeException and unparsable numbers as
        // FormatException. Either way the line is reported and skipped.
        try
        {
            switch (a[0])
            {
                case "wait": Frames(Seconds(F(a, 1))); break;
                case "key":
                    if (!Enum.TryParse(a[1], true, out KeyCode key)) { Console.WriteLine("unknown key: " + a[1]); break; }
                    Host.PressKey(key);
                    // One frame is run so the game sees the key.
                    Frames(1);
                    break;
                case "click": With(a[1], go => Host.Click(go)); break;
                // Without coordinates, the press lands on the object's own position.
                case "press": With(a[1], go => Host.PointerDown(go, a.Length > 3 ? new Vector2(F(a, 2), F(a, 3)) : At(go))); break;
                case "drag": With(a[1], go => Host.Drag(go, new Vector2(F(a, 2), F(a, 3)))); break;
                case "release": With(a[1], go => Host.PointerUp(go, At(go))); break;
                case "slide":
                    With(a[1], go =>
                    {
                        var slider = go.GetComponent<Slider>();
                        if (slider == null) Console.WriteLine(a[1] + " is not a slider");
                        else slider.value = F(a, 2);
                    });
                    break;
                case "tap": Mouse(F(a, 1), F(a, 2), 1); break;
                // Always at least one frame, so "hold x y 0" still presses and releases.
                case "hold": Mouse(F(a, 1), F(a, 2), Math.Max(1, Seconds(F(a, 3)))); break;
                case "send": Send(a); break;
                case "show": Show(); break;
                case "prefs": Prefs(); break;
                default: Console.WriteLine("unknown command: " + a[0]); break;
            }
        }
        catch (IndexOutOfRangeException) { Console.WriteLine("missing argument: " + line.Trim()); }
        catch (FormatException) { Console.WriteLine("bad number: " + line.Trim()); }
    }

    static float F(string[] a, int i) => float.Parse(a[i], Inv);
    /// <summary>
    /// Math.Round rounds an exact half to the even frame count.
    /// </summary>
    static int Seconds(float s) => (int)Math.Round(s / Host.frameTime);
    static Vector2 At(GameObject go) => go.transform.position;

    /// <summary>Runs n frames, stopping when the game quits.</summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n && !Host.quitRequested; i++)
        {
            // Cleared as soon as any frame runs, so the next settling command runs no extra frame.
            fresh = false;
            Host.Step();
        }
    }

    /// <summary>
    /// No frame runs after the release, so the next command's frames are the first to see it.
    /// </summary>
    static void Mouse(float x, float y, int frames)
    {
        Host.MouseDown(new Vector3(x, y, 0));
        Frames(frames);
        Host.MouseUp();
    }

    static void With(string name, Action<GameObject> act)
    {
        var go = Host.Find(name);
        if (go == null) Console.WriteLine("no active object named " + name);
        else act(go);
    }

    /// <summary>`send NAME Method [arg]`: Unity's SendMessage, for calls no button holds (GrantCredits).</summary>
    static void Send(string[] a)
    {
        With(a[1], go =>
        {
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                // The first component with a method of that name and argument count wins.
                // Overloads differing only by parameter type are not told apart.
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == a[2] && x.GetParameters().Length == (a.Length > 3 ? 1 : 0));
                if (m == null) continue;
                var args = a.Length > 3 ? new[] { Convert.ChangeType(a[3], m.GetParameters()[0].ParameterType, Inv) } : null;
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
                return;
            }
            Console.WriteLine(a[1] + " has no method " + a[2]);
        });
    }

    static void Show()
    {
        Console.WriteLine("scene: " + Host.sceneName);
        // ToList takes a copy first, so the listing is not affected if the scene's objects change
        // while it is printed.
        foreach (var go in Host.SceneObjects().Where(o => o.activeInHierarchy).ToList())
        {
            var text = go.GetComponent<Text>();
            // Newlines are escaped so each object stays on one output line.
            if (text != null) Console.WriteLine(go.name + ": " + (text.text ?? "").Replace("\n", "\\n"));
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                int stars = Stars(go.transform);
                Console.WriteLine("[button] " + go.name + (button.interactable ? " (interactable)" : " (not interactable)")
                    + (stars >= 0 ? " stars=" + stars : ""));
            }
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) Console.WriteLine("[toggle] " + go.name + (toggle.isOn ? " on" : " off"));
            var slider = go.GetComponent<Slider>();
            if (slider != null) Console.WriteLine("[slider] " + go.name + " = " + slider.value.ToString("0.##", Inv));
            var image = go.GetComponent<Image>();
            // Images on buttons are skipped. The fill is printed only when it is below 1.
            if (image != null && button == null && image.sprite != null)
                Console.WriteLine("[image] " + go.name + " " + image.sprite.name
                    + (image.fillAmount < 1 ? " fill=" + image.fillAmount.ToString("0.##", Inv) : ""));
            foreach (var source in go.GetComponents<AudioSource>())
            {
                if (source.loop && source.isPlaying && source.clip != null) Console.WriteLine("music: " + source.clip.name);
            }
            var mole = go.GetComponent<MoleBehaviour>();
            if (mole != null && Camera.main != null)
            {
                // The point is one unit above the mole, rounded to whole pixels, so it can be
                // given to tap as it stands.
                var p = Camera.main.WorldToScreenPoint(mole.transform.position + Vector3.up);
                Console.WriteLine($"mole {go.name} type={mole.moleType} hat={B(mole.isHat)} at {(int)Math.Round(p.x)} {(int)Math.Round(p.y)}");
            }
        }
        if (AdMobTest.bannerAd != null)
            Console.WriteLine(AdMobTest.bannerAd.isShown ? "banner: shown at " + AdMobTest.bannerAd.position : "banner: hidden");
        if (Host.Find("Social") != null)
            Console.WriteLine($"sign-in: loggedIn={B(SocialManager.loggedIn)} hasCompleted={B(SocialManager.hasCompleted)}");
    }

    static string B(bool b) => b ? "true" : "false";

    /// <summary>Active stars among a button's children, or -1 when it has none.</summary>
    static int Stars(Transform t)
    {
        int all = 0, lit = 0;
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i).gameObject;
            if (!child.name.Contains("Star")) continue;
            all++;
            if (child.activeSelf) lit++;
        }
        // -1 separates "no stars" from "none lit".
        return all > 0 ? lit : -1;
    }

    static void Prefs()
    {
        foreach (var entry in PlayerPrefs.entries)
            Console.WriteLine(entry.Key + " = " + Convert.ToString(entry.Value, Inv));
    }
}
