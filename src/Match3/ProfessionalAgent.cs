/*
 * Both members are empty, so this agent makes no moves and never calls onComplete.
 */
using UnityEngine;


namespace Match3
{
    public class ProfessionalAgent:MonoBehaviour, IAutoPlayAgent
    {
        public void StartPlay(System.Action onComplete)
        {
        }

        public void Terminate()
        {
        }
    }
}
