/*
 * Runs a particle effect for a random time between minDuration and maxDuration seconds, or until
 * Stop is called. It then turns off emission on every child particle system and destroys the
 * object once the longest constant start lifetime has passed.
 */
using System.Collections;
using UnityEngine;

namespace Match3 {
	public class ParticleSystemDestroyer : MonoBehaviour {
		public float minDuration = 8;
		public float maxDuration = 10;

		private float m_MaxLifetime;
		private bool m_EarlyStop;

		private IEnumerator Start() {
			var systems = GetComponentsInChildren<ParticleSystem>();
			foreach (var system in systems) {
				m_MaxLifetime = Mathf.Max(system.main.startLifetime.constant, m_MaxLifetime);
			}

			var stopTime = Time.time + Random.Range(minDuration, maxDuration);

			while (Time.time < stopTime && !m_EarlyStop) {
				yield return null;
			}

			foreach (var system in systems) {
				var emission = system.emission;
				emission.enabled = false;
			}

			// The wait lets particles that were already emitted finish before the object is
			// removed.
			yield return new WaitForSeconds(m_MaxLifetime);
			Destroy(gameObject);
		}

		public void Stop() {
			m_EarlyStop = true;
		}

	}

}
