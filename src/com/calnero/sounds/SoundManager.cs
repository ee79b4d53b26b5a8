/*
 * Stores the music and sound switches in PlayerPrefs, tells subscribers and signals when either
 * changes, and plays effects from clips loaded once and cached by name. One-shot effects share one
 * AudioSource created in Awake, so Awake must run before PlaySound. Each looping effect gets an
 * AudioSource of its own, recorded in _loops. Switching sound off destroys all of those sources.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;
using Zenject;

namespace com.calnero.sounds
{
    /// <summary>
    /// The music and sound switches, kept across restarts, and the game's sound effects: the clips
    /// Resources/Sounds/{name}, played through this object's AudioSource while sound is on.
    /// </summary>
    public class SoundManager : BaseManager<SoundManager>
    {
        /// <summary>
        /// Each switch is stored as 1 for on and 0 for off; a missing key reads as 1, so both
        /// switches start on.
        /// </summary>
        private const string MusicPrefsKey = "Sound.MusicEnable";
        private const string SoundPrefsKey = "Sound.SoundEnable";
        private const string ClipFolder = "Sounds/";

        [Inject] private MusicToggleSignal _musicToggleSignal;
        [Inject] private SoundToggleSignal _soundToggleSignal;

        private AudioSource _effects;
        /// <summary>
        /// A clip that fails to load is cached as null, so Resources.Load is not retried and each
        /// later PlaySound of that name only logs the warning.
        /// </summary>
        private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
        private readonly List<AudioSource> _loops = new List<AudioSource>();

        protected override bool IsUseAssetLoader => false;

        public bool MusicEnable
        {
            get => PlayerPrefs.GetInt(MusicPrefsKey, 1) == 1;
            set
            {
                // Setting the current value returns here, so subscribers and the signal hear only
                // real changes.
                if (value == MusicEnable)
                {
                    return;
                }

                PlayerPrefs.SetInt(MusicPrefsKey, value ? 1 : 0);
                // ToList iterates over a snapshot, so a subscriber may change Subscribers from
                // inside its callback.
                foreach (var subscriber in Subscribers.OfType<IMusicToggleSubscriber>().ToList())
                {
                    subscriber.MusicToggle(value);
                }

                _musicToggleSignal?.Fire(value);
            }
        }

        /// <summary>
        /// Switching sound off also stops the looping effects.
        /// </summary>
        public bool SoundEnable
        {
            get => PlayerPrefs.GetInt(SoundPrefsKey, 1) == 1;
            set
            {
                if (value == SoundEnable)
                {
                    return;
                }

                PlayerPrefs.SetInt(SoundPrefsKey, value ? 1 : 0);
                if (!value)
                {
                    // These are the looping sources added by PlaySound; the list is cleared so
                    // they are not destroyed a second time.
                    foreach (var loop in _loops)
                    {
                        Destroy(loop);
                    }

                    _loops.Clear();
                }

                foreach (var subscriber in Subscribers.OfType<ISoundToggleSubscriber>().ToList())
                {
                    subscriber.SoundToggle(value);
                }

                _soundToggleSignal?.Fire(value);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _effects = gameObject.AddComponent<AudioSource>();
            _effects.playOnAwake = false;
        }

        /// <summary>
        /// A looping effect plays on its own source until sound is switched off.
        /// </summary>
        public void PlaySound(string name, bool loop = false)
        {
            // While sound is off no loop is started or recorded, and switching sound back on does
            // not restart loops.
            if (!SoundEnable)
            {
                return;
            }

            var clip = GetClip(name);
            if (clip == null)
            {
                Debug.LogWarning("Sound not found: " + name);
                return;
            }

            if (!loop)
            {
                // PlayOneShot lets overlapping short effects share the one source.
                _effects.PlayOneShot(clip);
                return;
            }

            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = true;
            source.Play();
            _loops.Add(source);
        }

        private AudioClip GetClip(string name)
        {
            if (!_clips.TryGetValue(name, out var clip))
            {
                // For example, the name "click" loads Resources/Sounds/click.
                clip = Resources.Load<AudioClip>(ClipFolder + name);
                _clips[name] = clip;
            }

            return clip;
        }
    }
}
