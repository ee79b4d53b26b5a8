/*
 * Once Init is called, waits for the length of the audio source's clip and then despawns the game
 * object through TrashMan.
 */
using System.Collections;
using com.calnero.sounds;
using UnityEngine;

namespace Match3
{
	[RequireComponent(typeof(AudioSource))]
	public class Match3SoundDestroyer : MonoBehaviour
	{
		public AudioSource audioSource;

		public void Init()
		{
			this.StartCoroutine(this.WaitAndDestroy());
		}

		private IEnumerator WaitAndDestroy()
		{
			yield return new WaitForSeconds(audioSource.clip.length);

			TrashMan.despawn(this.gameObject);
		}
	}
}
