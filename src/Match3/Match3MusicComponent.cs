/*
 * Switches between a background track and a winning track, and follows the sound manager's music
 * toggle while enabled. isWinningActive decides which source is enabled, and the global setting
 * only sets the volume to 1 or 0. OnWinning fades the background track out and then fades the
 * winning track in. OnLevelSuccess fades the winning track out.
 */
using com.calnero.sounds;
using com.calnero.managers;
using UnityEngine;
using DG.Tweening;
using FluxCore;

namespace Match3 
{
	public class Match3MusicComponent : MonoBehaviour, IMusicToggleSubscriber, ISubscriber
	{
		public AudioSource backgroundMusic;
		public AudioSource winningMusic;

		/// <summary>
		/// OnWinning sets this and nothing here clears it, so later toggles keep the winning track
		/// selected.
		/// </summary>
		bool isWinningActive = false;
	
		public void MusicToggle(bool enabled)
		{
			backgroundMusic.enabled = !isWinningActive;
			backgroundMusic.volume = enabled && !isWinningActive ? 1f : 0f;

			winningMusic.enabled = isWinningActive;
			winningMusic.volume = enabled && isWinningActive ? 1f : 0f;
		}

		public void OnWinning()
		{
			isWinningActive = true;

			backgroundMusic.DOFade(0, 0.5f).OnComplete(() =>
			{
				backgroundMusic.enabled = false;
				winningMusic.enabled = true;
				// Fades to 0 instead if music was switched off during the half-second fade-out.
				winningMusic.DOFade(SoundManager.Instance.MusicEnable ? 1 : 0, 0.5f);
			});
		}

		public void OnLevelSuccess()
		{
			backgroundMusic.enabled = false;
			winningMusic.DOFade(0, 0.5f).OnComplete(() =>
			{
				winningMusic.enabled = false;
			});
		}

		#region Subscription

		private void OnEnable()
		{
			Subscribe();
			// Applies the current setting right away, because a toggle made while this component
			// was disabled was not received.
			MusicToggle(SoundManager.Instance.MusicEnable);
		}

		private void OnDisable()
		{
			CancelSubscription();
		}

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
