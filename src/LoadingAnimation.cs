/*
 * Registers itself with LoadingManager on Awake and drives the loading curtain animator. PlayEnter
 * and PlayExit return promises that the animation events OnAnimationIdle and OnAnimationFinish
 * resolve, and Closed marks the span between them.
 */
using RSG;
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
    public LoadingTutorials LoadingTutorial;
    public Animator Animator;

    public bool Closed;

    Promise _enter;
    Promise _exit;

    private void Awake()
    {
        LoadingManager.Instance.SetLoadingAnimation(this);
        // Frozen until PlayEnter or PlayExit sets speed to 1.
        Animator.speed = 0;
    }

    public IPromise PlayEnter(string sceneToLoad)
    {
        Animator.speed = 1;
        LoadingTutorial.SetMode(sceneToLoad == "Match3Scene");
        _enter = new Promise();
        return _enter;
    }

    public IPromise PlayExit(string sceneToLoad)
    {
        Animator.speed = 1;
        _exit = new Promise();
        Animator.SetTrigger("Exit");

        return _exit;
    }

    void OnAnimationIdle()
    {
        // Resolves the promise set by PlayEnter, so PlayEnter must come first.
        Closed = true;
        _enter.Resolve();
    }

    void OnAnimationFinish()
    {
        Closed = false;
        _exit.Resolve();
    }
}
