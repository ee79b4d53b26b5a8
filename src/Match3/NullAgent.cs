using UnityEngine;


namespace Match3
{
    /*
     * Idle agent becomes used when an autoPlayManager doesn't handle this instance.
     */
    public class NullAgent : IAutoPlayAgent
    {
        public void StartPlay(System.Action onComplete)
        {
            onComplete();
        }

        public void Terminate()
        {
        }
    }
}
