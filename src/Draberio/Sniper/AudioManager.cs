/*
 * Plays a looping background track and one-shot interface sounds through two AudioSource
 * components it adds to its own object in Awake. Callers reach it through the static instance;
 * Awake must have run before PlayBGM or PlaySFX, because both sources are created there.
 */
using UnityEngine;

namespace Draberio.Sniper{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager _audioManager = null;
        /// <summary>
        /// Returns the cached manager and searches the scene again only while the cache compares
        /// equal to null, so a destroyed manager is looked up anew.
        /// </summary>
        public static AudioManager instance
        {
            get
            {
                if(_audioManager == null)
                    _audioManager = FindObjectOfType<AudioManager>();

                return _audioManager;
            }
        }

        [SerializeField] private AudioClip _bgmClip;
        [SerializeField] private AudioClip[] _uiClips;
        
        private AudioSource bgmSource{get; set;}
        private AudioSource sfxSource{get; set;}

        private void Awake() 
    {
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.clip = _bgmClip;
        // Music plays at half the effects level: with both volume settings at 1, it plays at 0.5.
        bgmSource.volume = AudioInfo.sfxVolume * AudioInfo.masterVolume * 0.5f;
        bgmSource.loop = true;
        bgmSource.playOnAwake = false;

        sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSource.volume = AudioInfo.sfxVolume * AudioInfo.masterVolume;
        sfxSource.loop = false;
        sfxSource.playOnAwake = false;
    }

    private void Start() 
    {
        PlayBGM();
    }

    public void PlayBGM()
    {
        bgmSource.Play();
    }

        public void PlaySFX()
        {
            PlaySFX(0);
        }

    public void PlaySFX(int index)
    {
            // The index must fall within the clip array; PlaySFX() with no argument plays the
            // first clip.
            sfxSource.PlayOneShot(_uiClips[index]);
    }
        
    }

}
