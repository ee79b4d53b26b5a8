/*
 * Per-frame debug overlay for one board square. With square debug on, it shows lock, container,
 * drop, instability and merge-lock markers read from the board managers. With plane-target debug
 * on, it shows only the plane target score. Otherwise everything is hidden. Square debug wins when
 * both flags are set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    public class SquareDebugView : MonoBehaviour
    { 
        public Canvas debugCanvas;

        public Image lockImage;
        public Image dropImage;
        public Image containerImage;
        public Image stabilityImage;
        public Image mergeLockImage;

        public Text planeTargetScoreText;

        PlaneConsumer planeConsumer;

        private SquareModel model;

        public void SetSquare(SquareModel model)
        {
            this.model = model;
            // The PlaneConsumer is created once here and reused every frame by the plane-target
            // mode.
            this.planeConsumer = new PlaneConsumer();
        }
        void Update()
        {
            if(DebugManager.Instance.enableSquareDebug && model != null)
            { 
                // Only Base squares are updated; for other types the canvas and markers keep
                // whatever state they last had.
                if(model.type == SquareType.Base)
                {
                    debugCanvas.enabled = true;
                    
                    lockImage.gameObject.SetActive(BoardManager.Instance.IsLocked(model.pos));
                    containerImage.gameObject.SetActive(!model.IsEmpty());
                    dropImage.gameObject.SetActive(model.HasDrop());
                    // The marker appears when the gravity manager reports the square as not
                    // stable.
                    stabilityImage.gameObject.SetActive(!GravityManager.Instance.IsStable(model.pos));
                    planeTargetScoreText.gameObject.SetActive(false);
                    mergeLockImage.gameObject.SetActive(PowerUpManager.Instance.HasMergeLock(model.pos));
                }
            }
            else if(DebugManager.Instance.enablePlaneTargetDebug && model != null)
            {
                if(model.type == SquareType.Base)
                {
                    debugCanvas.enabled = true;
                    //free the others
                    lockImage.gameObject.SetActive(false);
                    containerImage.gameObject.SetActive(false);
                    dropImage.gameObject.SetActive(false);
                    stabilityImage.gameObject.SetActive(false);
                    //engage the plane
                    planeTargetScoreText.gameObject.SetActive(true);
                    // The score is recomputed every frame from the board's current square at this
                    // position.
                    planeTargetScoreText.text = planeConsumer.GetTargetScoreForSquare(BoardManager.Instance.GetSquare(model.pos)).ToString();
                    mergeLockImage.gameObject.SetActive(false);
                }
            }
            else{
                // Also reached while model is still null, so an unset view stays hidden.
                debugCanvas.enabled = false;
                lockImage.gameObject.SetActive(false);
                containerImage.gameObject.SetActive(false);
                dropImage.gameObject.SetActive(false);
                stabilityImage.gameObject.SetActive(false);
                planeTargetScoreText.gameObject.SetActive(false);
                mergeLockImage.gameObject.SetActive(false);
            }
        }

        void OnDisable()
        {
            // Hides the canvas and every marker, so a re-enabled view starts blank until its next
            // Update.
            debugCanvas.enabled = false;
            lockImage.gameObject.SetActive(false);
            containerImage.gameObject.SetActive(false);
            dropImage.gameObject.SetActive(false);
            stabilityImage.gameObject.SetActive(false);
            planeTargetScoreText.gameObject.SetActive(false);
            mergeLockImage.gameObject.SetActive(false);
        }
    }
}
