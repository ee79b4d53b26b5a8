/*
 * Plays sound effects from a list of audio sources and keeps their volume in step with the sound
 * manager's toggle while enabled. Playback uses only the first source. It is throttled per clip
 * name through a static table that every instance shares.
 */
using com.calnero.managers;
using com.calnero.sounds;
using DG.Tweening;
using FluxCore;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
	public class Match3SoundComponent : MonoBehaviour, ISoundToggleSubscriber, ISubscriber
	{
		public bool playOnEnable;
		public List<AudioSource> audioSources = new List<AudioSource>();

		public float delayBetween = 0.1f;
		/// <summary>
		/// Maps clip name to the realtimeSinceStartup of its last play, shared across instances.
		/// For example, with delayBetween 0.1, a second play of the same clip 0.05 s later is
		/// skipped.
		/// </summary>
		public static Dictionary<string, float> lastPlayed = new Dictionary<string, float>();

		public void SoundToggle(bool enabled)
		{
			foreach (var audioSource in audioSources)
				audioSource.DOFade(enabled ? 1 : 0, 0.25f);
		}
		
		private void OnEnable()
		{
			this.Subscribe();

			foreach (var audioSource in audioSources)
			{
				audioSource.volume = SoundManager.Instance.SoundEnable ? 1 : 0;

				// This runs once per listed source, but with a positive delayBetween the throttle
				// lets only the first call in the same frame play.
				if (this.playOnEnable)
				{
					this.PlayAudio();
				}
			}

		}

		private void OnDisable()
		{
			this.CancelSubscription();
		}

		public void PlayAudio()
		{
			// Needs at least one source, and the first one needs a clip assigned. A clip never
			// played before always passes.
			if (!lastPlayed.ContainsKey(audioSources[0].clip.name) || (Time.realtimeSinceStartup - lastPlayed[audioSources[0].clip.name] > delayBetween))
			{
				//SPAM AUDIO FIX
				audioSources[0].volume = SoundManager.Instance.SoundEnable ? 1 : 0;
				audioSources[0].Play();
				lastPlayed[audioSources[0].clip.name] = Time.realtimeSinceStartup;
			}
		}

		#region Subscription

		public void Subscribe()
		{
			SoundManager.Instance.AddDelegate(this);
		}

		public void CancelSubscription()
		{
			SoundManager.Instance.RemoveDelegate(this);
		}

		#endregion
	}
}
