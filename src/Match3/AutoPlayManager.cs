/*
 * Starts one of three play agents and swaps the start buttons for the terminate button, then swaps
 * them back when play is terminated by the player or by the agent's own finish callback. The
 * running agent is held as an IAutoPlayAgent, with a NullAgent in place when none runs, so
 * Terminate can always call it.
 */
using UnityEngine;

namespace Match3
{
    public class AutoPlayManager : MonoBehaviour
    {
        public static AutoPlayManager Instance;

        public GameObject startButtons;
        public GameObject terminateButton;

        public AggressiveAgent aggressiveAgent;
        public WhaleAgent whaleAgent;
        public ProfessionalAgent professionalAgent;

        public IAutoPlayAgent activeAgent = new NullAgent();

        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {

        }

        public void StartAggressive()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            // The callback sends the agent's own finish through Terminate, which resets the
            // buttons and drops back to a NullAgent.
            aggressiveAgent.StartPlay(delegate
            {
                Terminate();
            });
            activeAgent = aggressiveAgent;
        }

        public void StartWhale()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            whaleAgent.StartPlay(delegate
            {
                Terminate();
            });
            activeAgent = whaleAgent;
        }

        public void StartProfessional()
        {
            startButtons.SetActive(false);
            terminateButton.SetActive(true);
            professionalAgent.StartPlay(delegate
            {
                Terminate();
            });
            activeAgent = professionalAgent;
        }

        public void Terminate()
        {
            startButtons.SetActive(true);
            terminateButton.SetActive(false);
            activeAgent.Terminate();
            // After this, a later Terminate or Clear calls the NullAgent rather than the agent
            // just stopped.
            activeAgent = new NullAgent();
        }

        public void Clear()
        {
            Terminate();
        }
    }
}
