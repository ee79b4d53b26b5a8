/*
 * Plays one-shot sounds by spawning a pooled audio-source prefab through TrashMan and starting the
 * clip on it. Match sounds step through matchSounds as quick matches chain, and a gap longer than
 * matchComboCooldown starts the chain again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class Match3SoundManager : MonoBehaviour
	{
		public static Match3SoundManager Instance;

		// The 3D sound prefab to play
		public GameObject audioSourcePrefab;
		public List<AudioClip> matchSounds;
		public AudioClip mergeSound;
		public AudioClip shuffleSound;

		private int matchComboCounter;
		private float lastMatchTime;
		public float matchComboCooldown = 2f;

		private void Awake()
		{
			Instance = this;
		}

		public void Play(AudioClip audioClip)
		{
			GameObject spatialSound = TrashMan.spawn(audioSourcePrefab, Vector3.zero, Quaternion.identity);
			spatialSound.GetComponent<AudioSource>().Stop();
			spatialSound.GetComponent<AudioSource>().clip = audioClip;
			spatialSound.GetComponent<AudioSource>().Play();
			// The destroyer component is started after the clip plays.
			spatialSound.GetComponent<Match3SoundDestroyer>().Init();
		}

		public void PlayMatchSound()
		{
			float newTime = Time.realtimeSinceStartup;

			// Example with cooldown 2: matches at 5.0, 6.0 and 9.5 seconds give counters 0, 1 and
			// 0. The index is clamped, so long chains keep playing the last clip.
			if ((newTime - lastMatchTime) > matchComboCooldown)
			{
				matchComboCounter = 0;
			}
			else
			{
				matchComboCounter++;
			}

			lastMatchTime = newTime;
			Play(matchSounds[Mathf.Clamp(matchComboCounter, 0, matchSounds.Count - 1)]);
		}

		public void PlayMergeSound()
		{
			Play(mergeSound);
		}

		public void PlayShuffleSound()
		{
			Play(shuffleSound);
		}
	}
}
