/*
 * Destroys its own GameObject once more than destroyTime seconds of real time have passed since
 * Awake.
 */
using UnityEngine;

namespace Match3
{
    public class DestroyOnCompleteComponent : MonoBehaviour
    {
        public float destroyTime;
        private float awakeTime;

        private void Awake()
        {
            // realtimeSinceStartup ignores Time.timeScale, so slowing or pausing the game does not
            // delay the destroy.
            awakeTime = Time.realtimeSinceStartup;
        }

        // Update is called once per frame
        void Update()
        {
            if (Time.realtimeSinceStartup - awakeTime > destroyTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
