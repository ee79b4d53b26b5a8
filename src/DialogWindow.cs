/*
 * Presents one Speech at a time in a single shared window loaded from Resources and parented under
 * the scene's DialogCanvas on first use. Create fills the localized text, fills or hides each
 * speaker slot by side and stores the continue and end callbacks; Show then enters the text box
 * and wires the Next and Skip buttons. A Next tap first completes typing; the next tap closes with
 * the continue callback, or with the end callback on the last speech, while Skip goes straight to
 * the end. The end callback exits speakers, the text box and every dialog element, hides the
 * window and calls the caller's end action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using FluxCore.DataGenerator;
using com.calnero.localization;

public class DialogWindow : MonoBehaviour
{
    public CanvasGroup Canvas;
    public DialogArea Speech;
    public SpeakerBackground RightBackground;
    public BlockerArea BlockerUp;
    public BlockerArea BlockerDown;
    public DialogDebugTitle DebugTitle;

    public NextElement NextButton;
    public Button SkipButton;

    private Side mode;

    private Action callback;
    private Action endCallback;

    public List<SpeakerImage> speakers;
    /// <summary>
    /// Filled from the speakers list in Awake, one slot per Side; Dictionary.Add throws if two
    /// slots share a side.
    /// </summary>
    public Dictionary<Side, SpeakerImage> speakerDic = new Dictionary<Side, SpeakerImage>();

    /// <summary>
    /// Reused for every later speech and dialog, since the end of a dialog hides the window rather
    /// than destroying it.
    /// </summary>
    public static DialogWindow instance;
    private const string _ResourcePath = "Dialog/DialogWindow";

    private int textId;
    private string dialogId;
    /// <summary>
    /// Dialog ids for which the Skip button is never shown.
    /// </summary>
    private List<string> UnSkipables = new List<string>() {"A1_Task1Pre1", "A1_Task2Pre2", "A1_Task1Pre2", "A1_Task0", "A1_Task2Pre1"};
	private BaseDialogElement[] Elements;

	private void Awake()
    {
        // Skips refilling when the dictionary already holds entries, so Add meets no duplicate
        // sides.
        if (speakerDic.Count == 0)
        {
            foreach (SpeakerImage speakerImage in speakers)
            {
                speakerDic.Add(speakerImage.side, speakerImage);
            }
        }
    }

    public static void Create(Speech speech, string dialogId, Action callback, Action endCallback)
    {
        if (instance == null)
        {
            // Needs a GameObject named DialogCanvas in the scene; without one, Find returns null
            // and reading its transform throws.
            GameObject dialogCanvas = GameObject.Find("DialogCanvas");

            instance = Instantiate(Resources.Load<DialogWindow>(_ResourcePath), dialogCanvas.transform);
            // Collected once; GetComponentsInChildren with no arguments skips inactive objects, so
            // only elements active at this moment are exited at the end.
            instance.Elements = instance.GetComponentsInChildren<BaseDialogElement>();
        }

        instance.gameObject.SetActive(true);

        var commonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        instance.Speech.Fill(LocalizationManager.Instance.GetLocalizedString(speech.text, new[] { "PlayerName", commonData.Name, "PetName", commonData.PetName }), speech.side);
        // Takes the second underscore-separated part of the text key for the skip log; e.g.
        // "Intro_42_a" gives "42", while a key with no underscore throws.
        instance.textId = speech.text.Split('_')[1].ParseOrDefault(0);
        instance.dialogId = dialogId;

        foreach (var speaker in instance.speakerDic)
        {
            // A slot with no speaker on its side in this speech is hidden.
            if (speech.speakers.ContainsKey(speaker.Key) && speech.speakers[speaker.Key] != null)
            {
                speaker.Value.Fill(speech.speakers[speaker.Key], speech.IsPhoneActive);
            }
            else
            {
                speaker.Value.Hide();
            }
        }

        //Default mode
        instance.mode = speech.side;

        instance.callback = null;
        instance.endCallback = null;
        instance.callback = callback;
        // Captures the endCallback parameter rather than the field, so the caller's own end action
        // runs once the exit animations finish.
        instance.endCallback = () =>
        {
            foreach (var value in instance.speakerDic.Values)
            {
                value.Exit();
            }
            instance.Speech.Exit(() =>
            {
				foreach (var element in instance.Elements)
				{
                    element.Exit();
				}
                // Hidden before the caller hears of the end, so a dialog it starts there shows.
                instance.gameObject.SetActive(false);
                endCallback();
            });

        };
        // Both buttons stay hidden until the text box's entry completes, so no tap can advance
        // during the animation.
        instance.SkipButton.gameObject.SetActive(false);
        instance.NextButton.gameObject.SetActive(false);

        instance.Initiate();
    }

    /// <summary>
    /// It doesnt matter if this function called works or not.
    /// </summary>
    private void Close(Action closeCallback)
    {
        // Disarms both buttons before running the callback, so further taps do nothing while the
        // next speech is set up.
        NextButton.ClearCallBack();
        NextButton.gameObject.SetActive(false);
        SkipButton.onClick.RemoveAllListeners();
        SkipButton.gameObject.SetActive(false);
        if (closeCallback != null)
            closeCallback();
    }

    /// <summary>
    /// First function called after create. Called for showing window.
    /// </summary>
    void Initiate()
    {
        Show();
    }

    /// <summary>
    /// Create speech, speaker and next button.
    /// Define callback for NextButton
    /// Define callback for SkipButton
    /// </summary>
    void Show()
    {
        DebugTitle.SetText(this.dialogId);
        this.Speech.Enter(() =>
		{
            // SetCallBack adds to the existing delegate, so clearing first keeps handlers from
            // earlier speeches from firing too.
            NextButton.ClearCallBack();
            NextButton.gameObject.SetActive(true);

            if (callback != null)
            {
                NextButton.SetCallBack(() =>
                {
                    // A tap while text is still typing only completes it; once EndLoading returns
                    // false, the tap closes.
                    if (!this.Speech.EndLoading())
                    {
                        Close(callback);
                    }
                });
            }
            else
            {
                NextButton.SetCallBack(() =>
                {
                    if (!this.Speech.EndLoading())
                    {
                        Close(endCallback);
                    }
                });
            }

            if (!UnSkipables.Contains(dialogId))
            {
                SkipButton.onClick.RemoveAllListeners();
                SkipButton.gameObject.SetActive(true);
                SkipButton.onClick.AddListener(() =>
                {
                    // Logs the skip together with the numeric text id parsed in Create.
                    LogManager.Instance.logAction(200102, textId);
                    Close(endCallback);
                });
            }
        });

        // Runs at once rather than after the text box enters, so speaker slots switch while the
        // box animates.
        foreach (var value in speakerDic)
        {
            if (value.Key == mode)
            {
                value.Value.Activate();
            }
            else
            {
                value.Value.Deactivate();
            }
        }

        //Sort sibling for face placements if need
        Canvas.gameObject.SortChildren();
    }
}
