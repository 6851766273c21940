/*
 * Plays one looping background track and one-shot interface sounds. It does this through two
 * AudioSource components that it adds to its own object in Awake, with volumes read once from
 * AudioInfo. Other scripts reach it through instance, which finds the scene's component on first
 * use and caches it. The music starts in Start.
 */
using UnityEngine;

namespace Draberio.Normal
{
    public class AudioManager : MonoBehaviour
    {
        static AudioManager _audioManager;
        public static AudioManager instance
        {
            get
            {
                if (_audioManager == null)
                {
                    _audioManager = FindObjectOfType<AudioManager>();
                }
                return _audioManager;
            }
        }

        AudioSource bgmSource
        {
            get; set;
        }

        AudioSource sfxSource
        {
            get; set;
        }

        [SerializeField] AudioClip _bgmClip;
        [SerializeField] AudioClip[] _uiClips;

        void Awake()
        {
            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.clip = _bgmClip;
            // The music volume is half of the sfx volume times the master volume, and nothing
            // shown here changes it after Awake.
            bgmSource.volume = AudioInfo.sfxVolume * AudioInfo.masterVolume * 0.5f;
            bgmSource.loop = true;
            bgmSource.playOnAwake = false;

            sfxSource = gameObject.AddComponent<AudioSource>();
            sfxSource.volume = AudioInfo.sfxVolume * AudioInfo.masterVolume;
            sfxSource.loop = false;
            sfxSource.playOnAwake = false;
        }

        void Start()
        {
            PlayBGM();
        }

        public void PlayBGM()
        {
            bgmSource.Play();
        }

        public void PlaySFX() { PlaySFX(0); }
        public void PlaySFX(int index)
        {
            // index selects a clip from _uiClips, and the parameterless overload plays clip 0.
            sfxSource.PlayOneShot(_uiClips[index]);
        }
    }
}
