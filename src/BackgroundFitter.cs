/*
 * Scales a UI background so it covers the whole view of an orthographic camera. The method resets
 * the scale, measures the image in world units, and compares that size with the camera's visible
 * area.
 */
using FluxCore;
using UnityEngine;

public class BackgroundFitter : MonoBehaviour
{
    public RectTransform bgImageRt;
    public Camera cam;
    private readonly Vector3[] worldVectors = new Vector3[4];
    
    [ContextMenu("FitBackgroundImage")]
    public void FitBackgroundImage()
    {
        // The scale is reset before measuring, so the corners give the size at scale 1 and the
        // factors below are absolute rather than multiplied onto an earlier fit.
        bgImageRt.localScale = Vector3.one;

        bgImageRt.GetWorldCorners(worldVectors);
        
        // Corners 0 and 2 are opposite corners of the rect, so these differences are its full
        // world height and width.
        var sizeY = Mathf.Abs(worldVectors[0].y - worldVectors[2].y);
        var sizeX = Mathf.Abs(worldVectors[0].x - worldVectors[2].x);

        //Background size scale to fill screen size.
        var worldHeight = cam.orthographicSize * 2;
        var worldWidth = worldHeight / Screen.height * Screen.width;
        var scaleY = worldHeight / sizeY;
        var scaleX = worldWidth / sizeX;
        
        // Scaling by the width factor is used when it also covers the height. For example, with
        // orthographicSize 5 on a 1920x1080 screen the view is 10 by about 17.78. For an 8x6
        // image, scaleX is about 2.22 and 6*2.22=13.3, which is at least 10, so the image gets
        // scale 2.22.
        if (sizeY * scaleX >= worldHeight)
        {
            bgImageRt.localScale = (Vector3.one) * scaleX;
        }
        else if (sizeX * scaleY >= worldWidth)
        {
            bgImageRt.localScale = (Vector3.one) * scaleY;
        }
        else
        {
            bgImageRt.localScale = (Vector3.one) * 1.5f;
        }
    }
}
