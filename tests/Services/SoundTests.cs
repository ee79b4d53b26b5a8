/*
 * Turns music and sound off through SoundManager and checks that live music and sound components
 * drop their volumes to zero and that the music signal fires once with false. It then restarts on
 * the same device data to check that both switches were kept and that a newly made music component
 * starts muted.
 */
using com.calnero.sounds;
using Match3;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    public class SoundTests : ServicesTest
    {
        [Fact]
        public void MusicAndSoundSwitchesReachTheirComponentsAndAreKeptAcrossARestart()
        {
            Start();
            var music = Object.Instantiate(EngineLoop.CreatePrefab("Music", typeof(Match3MusicComponent))).GetComponent<Match3MusicComponent>();
            var sounds = Object.Instantiate(EngineLoop.CreatePrefab("Sounds", typeof(Match3SoundComponent), typeof(AudioSource))).GetComponent<Match3SoundComponent>();
            // The prefab's AudioSource is added to the list by hand, so the sound component has
            // exactly one source to mute.
            sounds.audioSources.Add(sounds.GetComponent<AudioSource>());
            var toggled = new System.Collections.Generic.List<bool>();
            Get<MusicToggleSignal>().Listen(toggled.Add);
            Assert.Equal(1f, music.backgroundMusic.volume);

            var soundManager = Get<SoundManager>();
            soundManager.MusicEnable = false;
            soundManager.SoundEnable = false;
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(0f, music.backgroundMusic.volume);
            Assert.Equal(0f, sounds.audioSources[0].volume);
            Assert.Equal(new[] { false }, toggled);

            Start(restart: true);
            Assert.False(Get<SoundManager>().MusicEnable);
            Assert.False(Get<SoundManager>().SoundEnable);
            music = Object.Instantiate(EngineLoop.CreatePrefab("Music", typeof(Match3MusicComponent))).GetComponent<Match3MusicComponent>();
            Assert.Equal(0f, music.backgroundMusic.volume);
        }
    }
}
