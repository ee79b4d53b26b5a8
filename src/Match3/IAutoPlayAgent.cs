using System;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// An AutoPlayManager controls several AutoPlayAgents together to make match-3 game plays for a player automatically
    /// </summary>
    public interface IAutoPlayAgent
    {
        /// <summary>
        /// Start playing based on the rules
        /// </summary>
        /// <param name="onComplete">Completion callback</param>
        void StartPlay(Action onComplete);
        
        /// <summary>
        /// Termination method for cleanup
        /// </summary>
        void Terminate();
    }
}
