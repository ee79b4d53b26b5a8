/*
 * Connects a portal's model, view and animator. SetModel stores the model and chooses the entry or
 * exit appearance, and the two action methods spawn the matching particle effect at the portal.
 */
using BelviRio.Match3;
using UnityEngine;

namespace Match3
{
    public class PortalController : MonoBehaviour
    {
        public PortalView portalView;
        
        public PortalModel portalModel;

        public Animator animator;

        public GameObject portalInParticlesPrefab;
        public GameObject portalOutParticlesPrefab;

        #region InterfaceMethod

        /// <summary>
        /// Sets the animator's "IsIn" flag and shows only the in or the out object, so one prefab
        /// serves both ends, with the flag and the view set from the same argument.
        /// </summary>
        public void SetModel(PortalModel portalModel, bool isIn)
        {
            this.portalModel = portalModel;
            
            animator.SetBool("IsIn", isIn);
            if (isIn)
            {
                portalView.SetInView();
            }
            else
            {
                portalView.SetOutView();
            }
        }

        #endregion

        #region AnimMethod
        
        /// <summary>
        /// Spawns the entry particles through TrashMan at the portal's position with no rotation,
        /// and no reference is kept.
        /// </summary>
        public void PlayInAction()
        {
            TrashMan.spawn(portalInParticlesPrefab, transform.position, Quaternion.identity);
        }
        
        /// <summary>
        /// Exit counterpart of PlayInAction, spawning the out particles the same way.
        /// </summary>
        public void PlayOutAction()
        {
            TrashMan.spawn(portalOutParticlesPrefab, transform.position, Quaternion.identity);
        }

        #endregion
        
    }
}
