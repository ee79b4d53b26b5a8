/*
 * Shows one speech line in the dialog box. Fill stores the text and side; Enter plays the entry
 * animation unless the box already sits idle, then types the text a few characters per frame; Exit
 * plays the exit animation unless the box is already disabled. The characters-per-frame count is
 * read from game configuration at Start, defaulting to 2. EndLoading lets a tap skip the typing:
 * while typing it writes the whole message and returns true, otherwise false.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogArea : BaseDialogElement
{
    public Text text;
    public Image background;
    private string message;
    private Coroutine activeTextCr;
    public bool isLoading;

    private float DialogSpeed;
    /// <summary>
    /// Characters appended per frame by TypeText; the index advances by this amount each pass.
    /// </summary>
    private int DialogSpeedPerFrame;

    private const string DialogSpeedName = "DialogSpeed";
    private const string DialogSpeedPerFrameName = "DialogCharacterPerFrame";

    public AnimationControl animator;

    private void Start()
    {
        DialogSpeed = GameConfigurationManager.Instance.GetFloatConfiguration(DialogSpeedName, .02f);
        DialogSpeedPerFrame = GameConfigurationManager.Instance.GetIntConfiguration(DialogSpeedPerFrameName, 2);
    }

    public void Fill(string _text, Side _side)
    {
        message = _text;
        side = _side;
    }

    public override void Activate()
    {
    }

    public override void Deactivate()
    {
    }

    /// <summary>
    /// Show Speech into the dialog window.
    /// </summary>
    public override void Enter(Action callback=null)
    {
        text.text = String.Empty;
        // Checks layer 0's current state; when the box is already idle, typing restarts at once
        // and the callback runs immediately instead of after an animation.
        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_DialogBox"))
        {
            // Only one typing coroutine may run, so two never append to the same text.
            if (activeTextCr != null)
                StopCoroutine(activeTextCr);
            activeTextCr = StartCoroutine(TypeText());

            if (callback != null)
                callback();
        }
        else
        {
            // The callback runs through AnimationControl once Enter_DialogBox reports completion.
            animator.Play("Enter_DialogBox", () =>
            {
                if (activeTextCr != null)
                    StopCoroutine(activeTextCr);
                activeTextCr = StartCoroutine(TypeText());

                if (callback != null)
                    callback();
            });
        }
    }

    public override void Exit(Action callback=null)
    {
        // An already disabled box runs the callback straight away, since no exit animation would
        // report back.
        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Disabled_DialogBox"))
        {
            if (callback != null)
                callback();

        }
        else
        {
            animator.Play("Exit_DialogBox", () =>
            {
                if (callback != null)
                    callback();
            });
        }
    }

    /// <summary>
    /// Acts as the first stage of a two-tap advance: a tap during typing completes the text and
    /// returns true; once typing is done or never began it returns false.
    /// </summary>
    public bool EndLoading()
    {
        if (isLoading)
        {
            isLoading = false;
            text.text = this.message;
            StopCoroutine(this.activeTextCr);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each pass collects up to DialogSpeedPerFrame characters, waits a frame and moves on by that
    /// count; e.g. with 2 per frame, "Hello" shows as "He", "Hell", "Hello" over three frames.
    /// </summary>
    private IEnumerator TypeText()
    {
        isLoading = true;

        char[] ce = message.ToCharArray();
        for (int i = 0; i < ce.Length; i++)
        {
            string letter = string.Empty;

            for (int a = 0; a < DialogSpeedPerFrame; a++)
            {
                if (i + a < ce.Length)
                {
                    // Reads from '<' until the '>' after a '/', e.g. "<b>hi</b>" is added whole; a
                    // tag without a closing '/' and '>' takes the rest of the text.
                    if (ce[i + a] == '<')
                    {
                        i += a;
                        int j = 1;
                        bool isEndingTag = false;
                        while (j > 0 && i < ce.Length)
                        {
                            letter += ce[i];
                            if (isEndingTag && ce[i] == '>')
                            {
                                j--;
                                isEndingTag = false;
                            }
                            else if (ce[i] == '/')
                                isEndingTag = true;

                            i++;
                        }

                        // Cancels the per-frame step that follows, so the next pass starts just
                        // past the tag; characters gathered before the tag in this pass appear
                        // with it.
                        i -= DialogSpeedPerFrame;

                        break;
                    }

                    letter += ce[i + a];
                }
            }

            text.text += letter;
            yield return new WaitForFrame(1);
            i += DialogSpeedPerFrame - 1;
        }

        isLoading = false;
    }
}
