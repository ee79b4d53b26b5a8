/*
 * Plays the main scene's background clips one after another, looping over the list. The static
 * index outlives each instance, so only the first instance randomizes it and later ones continue
 * from where playback stopped. Volume follows the sound manager's music toggle through the
 * subscriber callback.
 */
using System.Collections.Generic;
using com.calnero.sounds;
using UnityEngine;

public class MainSceneSounds : MonoBehaviour, IMusicToggleSubscriber, ISubscriber
{
    private static float DefaultMusicVolume = 1f;
    private static bool RandomizeIndex = true;
    private static int MusicIndex;
    private SoundManager _soundManager;

    [SerializeField]
    private List<AudioClip> Clips;

    [SerializeField]
    private AudioSource BackgroundMusic;


    private void Awake()
    {
        _soundManager = SoundManager.Instance;

        if (RandomizeIndex)
        {
            MusicIndex = Random.Range(0, Clips.Count);
            RandomizeIndex = false;
        }
    }

    private void Start()
    {
        _soundManager.AddDelegate(this);

        if (_soundManager.MusicEnable)
        {
            BackgroundMusic.volume = DefaultMusicVolume;
        }
        else
        {
            BackgroundMusic.volume = 0f;
        }

        Play();
    }

    private void Play()
    {
        // The modulo keeps the ever-growing index in range: with 3 clips, indexes 0, 1, 2, 3 play
        // clips 0, 1, 2, 0. Invoke finds Play by name to start the next clip when this one ends,
        // so renaming the method breaks the chain.
        BackgroundMusic.clip = Clips[MusicIndex % Clips.Count];
        BackgroundMusic.Play();
        ++MusicIndex;

        Invoke("Play", BackgroundMusic.clip.length);
    }

    public void MusicToggle(bool enabled)
    {
        if (enabled)
        {
            BackgroundMusic.volume = DefaultMusicVolume;
        }
        else
        {
            BackgroundMusic.volume = 0f;
        }
    }

    private void OnDestroy()
    {
        _soundManager.RemoveDelegate(this);
    }

    public void Subscribe()
    {
    }

    public void CancelSubscription()
    {
    }
}
