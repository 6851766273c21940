// Stand-in for the Unity engine's platform services: Time, Input (what the host injected for the
// frame), KeyCode, PlayerPrefs (in memory), Application, Screen and Debug. Unity can't run here;
// this plain replacement lets the game's scripts run under the small host in Lifecycle/Host.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    public static float time => (float)Host.now;
    public static float deltaTime { get; internal set; }
}

// Unity's key codes, those the host may name.
public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert,
    F1 = 282, F2, F3, F4,
}

// A key press or mouse-down lasts one frame; a held button until released.
public static class Input
{
    internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), queuedKeys = new HashSet<KeyCode>();
    internal static bool down, held, queuedDown, upAfter;

    public static Vector3 mousePosition { get; internal set; }
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    public static bool anyKeyDown => keys.Count > 0 || down; // as Unity: mouse buttons count
    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonDown(int button) => button == 0 && down;

    internal static void BeginFrame()
    {
        keys.UnionWith(queuedKeys);
        queuedKeys.Clear();
        if (queuedDown) down = held = true;
        queuedDown = false;
    }

    internal static void EndFrame()
    {
        keys.Clear();
        down = false;
        if (upAfter) held = upAfter = false;
    }

    internal static void Clear()
    {
        EndFrame();
        queuedKeys.Clear();
        held = queuedDown = false;
        mousePosition = Vector3.zero;
    }
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetFloat(string key, float value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    public static void DeleteAll() => prefs.Clear();

    // Stand-in only: every entry (int, float or string value), sorted by name.
    public static IReadOnlyList<KeyValuePair<string, object>> entries => prefs.OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
}

public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, Unknown = 42 }

public static class Application
{
    public static string version { get; set; } = "1.0";

    // From the process's UI culture.
    public static SystemLanguage systemLanguage
    {
        get
        {
            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "ko": return SystemLanguage.Korean;
                case "ja": return SystemLanguage.Japanese;
                case "en": return SystemLanguage.English;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public static void Quit() => Host.quitRequested = true;
}

public static class Screen
{
    public static int width => 1280;
    public static int height => 720;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine(message);
}
