// Stand-in for the Unity engine's audio (AudioClip, AudioSource). Unity can't run here; this plain
// replacement plays nothing: a source keeps its settings and what it last played, so the game's
// sound code runs and can be checked.
using System;

namespace UnityEngine;

// A named placeholder: new AudioClip("Click") or new AudioClip { name = "Click" }.
public sealed class AudioClip : Object
{
    public AudioClip() { }
    public AudioClip(string name) { this.name = name; }
}

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;
    public bool isPlaying { get; private set; }
    public AudioClip lastOneShot { get; private set; } // stand-in only

    public void Play() => isPlaying = !(clip is null);
    public void Stop() => isPlaying = false;
    public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

    public void PlayOneShot(AudioClip clip, float volumeScale)
    {
        if (clip is null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
        else lastOneShot = clip;
    }

    internal override void CopyState(Component src, Func<Object, Object> map)
    {
        base.CopyState(src, map);
        var a = (AudioSource)src;
        (clip, volume, loop, playOnAwake) = (a.clip, a.volume, a.loop, a.playOnAwake);
    }
}
