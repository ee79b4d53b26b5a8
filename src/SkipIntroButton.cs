/*
 * Hides the skip-intro button when the scene starts.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class SkipIntroButton : MonoBehaviour
{
    [Inject]
    private LoadingManager _loadingManager;
    [Inject]
    private CutsceneManager _cutsceneManager;

    [SerializeField]
    private Button Button;
    [SerializeField]
    private Image Image;

    private void Start()
    {
        Button.gameObject.SetActive(false);
    }
}
