/*
 * Global spinner panel created on the first Show from a Resources prefab under the canvas named
 * MainCanvas, then reused by toggling it active. While active, a coroutine turns the loader image
 * in fixed steps.
 */
using UnityEngine;
using System.Collections;

public class LoadingPanel : MonoBehaviour {

    private static GameObject Instance;
    const string prefabPath = "Prefabs/MainUI/LoadingPanel";

    public const string DefaultCanvasName = "MainCanvas";
    private static Transform _defaultCanvas;

    [SerializeField]
    protected float TurnPerSecond;
    [SerializeField]
    protected int Step;
    [SerializeField]
    protected Transform LoaderImage;

    /// <summary>
    /// Unity stops a GameObject's coroutines when it is deactivated, so each Show after a Hide
    /// restarts the spin from angle zero.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(TurnImage());
    }

    IEnumerator TurnImage()
    {
        // E.g. Step 12 and TurnPerSecond 10 give a 30 degree tick every 0.1 s, one full turn per
        // 1.2 s; lowering z turns it clockwise.
        float angleStep = 360f / Step;
        var eulerAngle = Vector3.zero;
        LoaderImage.localEulerAngles = eulerAngle;
        var waitStep = new WaitForSeconds(1f / TurnPerSecond);
        while (true)
        {
            eulerAngle.z -= angleStep;
            LoaderImage.localEulerAngles = eulerAngle;
            yield return waitStep;
        }
    }

    private static Transform DefaultCanvas
    {
        get
        {
            if (_defaultCanvas == null)
            {
                _defaultCanvas = GameObject.Find(DefaultCanvasName).transform;
            }
            return _defaultCanvas;
        }
    }

    public static void Show()
    {
        if (Instance == null)
        {
            Instance = MonoBehaviour.Instantiate(Resources.Load<GameObject>(prefabPath), DefaultCanvas);
        }
        Instance.SetActive(true);
    }

    /// <summary>
    /// Does nothing if Show has never created the panel.
    /// </summary>
    public static void Hide()
    {
        if (Instance!=null)
        {
            Instance.SetActive(false);
        }
    }
}
