/*
 * Keeps a board mask lined up with the fitted background. Refresh resizes the mask along one axis
 * and copies the background's position and scale onto the mask image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3 {
    public class BoardAreaMask : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Image image;
        public RectTransform originalBackgroundImage;
        public BackgroundFitter backgroundFitter;

        public void InitBg()
        {
            // Refresh copies the background's current scale, so it picks up the fitted scale only
            // when it runs after this call.
            backgroundFitter.FitBackgroundImage();
        }
        
        public void Refresh(RectTransform.Axis axis, float size)
        {
            rectTransform.SetSizeWithCurrentAnchors(axis, size);
            image.transform.position = originalBackgroundImage.transform.position;
            image.transform.localScale = originalBackgroundImage.transform.localScale;
        }
    }
}
