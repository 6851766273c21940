/*
 * Plays background music and sound effects by clip name, through one scene-wide instance that is
 * found on first use. Awake adds two AudioSource components: a looping one for music and a
 * one-shot one for effects. Their volumes are category volume times master volume, so PlayBGM,
 * PlaySFX and Click need Awake to have run first.
 */
using UnityEngine;

/// <summary>
/// Menu and gameplay audio. Clips are found by name: a looping BGM source and a one-shot SFX
/// source, both added in Awake.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager _audioManager;
    public static AudioManager instance
    {
        get
        {
            // The result is cached, but while no AudioManager exists the search runs again on each
            // access and returns null.
            if (_audioManager == null)
            {
                _audioManager = FindObjectOfType<AudioManager>();
            }
            return _audioManager;
        }
    }

    [SerializeField] AudioClip[] _audioClips;

    AudioSource bgmSource
    {
        get; set;
    }

    AudioSource sfxSource
    {
        get; set;
    }

    void Awake()
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        // For example, a BGM volume of 0.5 with a master volume of 0.8 gives 0.4.
        bgmSource.volume = AudioInfo.bgmVolume * AudioInfo.masterVolume;
        bgmSource.loop = true;
        bgmSource.playOnAwake = false;

        sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSource.volume = AudioInfo.sfxVolume * AudioInfo.masterVolume;
        sfxSource.loop = false;
        sfxSource.playOnAwake = false;
    }

    AudioClip GetClip(string clipName)
    {
        foreach (var clip in _audioClips)
        {
            // Matches the asset name exactly and case-sensitively, and the first match wins; an
            // unknown name falls through to null.
            if (clip.name.Equals(clipName)) return clip;
        }
        return null;
    }

    public void PlayBGM(string clipName)
    {
        bgmSource.clip = GetClip(clipName);
        bgmSource.Play();
    }

    public void PlaySFX(string clipName) { PlaySFX(clipName, 1f); }
    public void PlaySFX(string clipName, float volume)
    {
        sfxSource.PlayOneShot(GetClip(clipName), volume);
    }

    public void Click()
    {
        PlaySFX("Click");
    }
}
