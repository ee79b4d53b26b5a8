using System.Collections;
using UnityEngine;

namespace Match3
{
    //This component is to Despawn ParticleSYstems
    public class ParticleSystemDespawner : MonoBehaviour
    {
        public float minDuration = 8f;
        public float maxDuration = 10f;

        float m_MaxLifetime;
        bool m_EarlyStop;

        /// <summary>
        /// Each enable restarts the cycle and clears the early-stop flag, so a pooled object can be
        /// reused.
        /// </summary>
        void OnEnable()
        {
            m_EarlyStop = false;
            StartCoroutine(Check());
        }

        IEnumerator Check()
        {
            var systems = gameObject.GetComponentsInChildren<ParticleSystem>();

            foreach (var system in systems)
            {
                system.Play();
                // The longest start lifetime decides how long to wait after stopping.
                m_MaxLifetime = Mathf.Max(system.main.startLifetime.constant, m_MaxLifetime);
            }

            // Emission runs for a random time between minDuration and maxDuration, 8 to 10 s by
            // default.
            var stopTime = Time.time + Random.Range(minDuration, maxDuration);

            // Keep on going until the time is up or we're forced to stop
            while (Time.time < stopTime && !m_EarlyStop)
                yield return null;

            foreach (var system in systems)
                system.Stop();

            // Waits until the last emitted particles can expire before despawning.
            yield return new WaitForSeconds(m_MaxLifetime);

            TrashMan.despawn(this.gameObject);
        }

        // If the smoke is disturbed somehow, call this to make it go away as fast as possible/necessary
        public void Stop()
        {
            m_EarlyStop = true;
        }
    }
}
