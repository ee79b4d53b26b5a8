/*
 * Shows a dialog speaker's portrait, driven by animator states for entering, exiting and turning
 * front or back. Fill sets the sprite, or swaps speakers with an exit and re-entry. Activate
 * brings the speaker forward facing front and spawns its emotion marker, and Deactivate pushes it
 * back facing away. Whether the speaker is on stage is read from the animator state rather than
 * stored. The phone layout uses a separate image for sides numbered 30 or higher.
 */
using System;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerImage : BaseDialogElement
{
    private const string imagePostfix = "_image";
    private const string rightPostfix = "_Right";
    
    public AnimationControl animator;
    public NameBanner Name;
    public Image image;

    public Image phoneImage;
    public GameObject phoneBlock;
    
    public GameObject EmotionLocater;

    private SpeakerEmotion emotion;

    private string activeSpeakerId = string.Empty;
    private string lastEmotionName = string.Empty;
    private string emotionprefabName;

    private bool isFilled;
    private bool isPhoneActive;
    
    /// <summary>
    /// Counts as entered only while the base layer sits in one of the two idle states, so a
    /// portrait that is mid-animation or disabled reads as not entered.
    /// </summary>
    private bool IsEntered()
    {
        AnimatorStateInfo animatorStateInfo = animator.animator.GetCurrentAnimatorStateInfo(0);
        return animatorStateInfo.IsName("IdleFront_Character") ||
               animatorStateInfo.IsName("IdleBack_Character");
    }

    /// <summary>
    /// Reading this also toggles the main image: it is hidden when the phone image is chosen and
    /// shown otherwise.
    /// </summary>
    public Image ActiveImage
    {
        get
        {
            if (isPhoneActive && (int) side >= 30)
            {
                image.gameObject.SetActive(false);
                return phoneImage;
            }
            else
            {
                image.gameObject.SetActive(true);
                return image;
            }
        }
    }

    public void Fill(Speaker speaker, bool isPhone)
    {
        isPhoneActive = isPhone;
        
        emotionprefabName = speaker.emotionPrefabName;

        // Only a different speaker that is currently on stage triggers the exit, refill and
        // re-entry; otherwise the sprite is refilled in place.
        if (activeSpeakerId != string.Empty && activeSpeakerId != speaker.speakerId && IsEntered())
        {
            Exit(() =>
            {
                FillImage(speaker);
                Enter();
            });
        }
        else
        {
            FillImage(speaker);
        }
    }


    void FillImage(Speaker speaker)
    {
        if (phoneBlock != null) phoneBlock.SetActive(isPhoneActive);
        if (ActiveImage != phoneImage)
        {
            ActiveImage.sprite = CharacterInfoManager.Instance.GetSpeakerSprite(speaker.spriteName + imagePostfix);
        }
        else
        {
            // The phone view uses the bio sprite for the part of the name before the first
            // underscore; for example, hero_sad gives hero.
            ActiveImage.sprite = CharacterInfoManager.Instance.GetBioSprite(speaker.spriteName.Split('_')[0]);
        }
        ActiveImage.transform.localEulerAngles = Vector3.zero;
        if ((int) side >= 30)
        {
            ActiveImage.transform.Rotate(0, 180, 0);
        }

        // Native sizing applies only to the main portrait, so the phone image keeps its layout
        // size.
        if (ActiveImage != phoneImage) ActiveImage.SetNativeSize();
        Name.SetText(speaker.speakerName);
        isFilled = true;

        activeSpeakerId = speaker.speakerId;
    }

    public void Hide()
    {
        Name.Hide();
        isFilled = false;
        activeSpeakerId = string.Empty;
        Exit();
    }

    public override void Activate()
    {
        transform.SetLocalPositionZ(0.1f);
        Name.Show();
        
        Enter(() =>
        {
            // A new emotion is created only when the name differs from the last one shown, so
            // repeated Activate calls do not respawn it.
            if (!string.IsNullOrEmpty(emotionprefabName) && lastEmotionName != emotionprefabName)
            {
                DestroyEmotion();

                emotion = SpeakerEmotion.Create(emotionprefabName, this);
                emotion.Enter();
                lastEmotionName = emotionprefabName;
            }

            var animatorStateInfo = animator.animator.GetCurrentAnimatorStateInfo(0);
            if (!animatorStateInfo.IsName("IdleFront_Character"))
            {
                animator.Play("GetFront_Character", () => { });
            }
        });
    }

    private void DestroyEmotion()
    {
        if(emotion != null)
            emotion.Exit(() =>
            {
                // Clearing the name only after the close clip ends lets the same emotion be shown
                // again on a later Activate.
                lastEmotionName = string.Empty;
            });
    }

    public override void Deactivate()
    {
        DestroyEmotion();
        
        transform.SetLocalPositionZ(-0.1f);
        Name.Hide();

        if (isFilled)
        {
            Enter(() =>
            {
                AnimatorStateInfo animatorStateInfo = animator.animator.GetCurrentAnimatorStateInfo(0);
                if (animatorStateInfo.IsName("IdleBack_Character"))
                {
                    return;
                }

                animator.Play("GetBack_Character", () => { });
            });
        }
    }

    public override void Enter(Action callback = null)
    {
        if (IsEntered())
        {
            callback?.Invoke();
            return;
        }

        animator.Play("Enter_Character" + GetAnimationName(), () => callback?.Invoke());
    }

    public override void Exit(Action callback = null)
    {
        DestroyEmotion();

        Name.Hide();
        // If the portrait is already in this side's disabled state, the callback runs at once
        // instead of waiting for an exit clip.
        if (animator.animator.GetCurrentAnimatorStateInfo(0).IsName("Disabled_Character" + GetAnimationName()))
        {
            callback?.Invoke();
            return;
        }

        animator.Play("Exit_Character" + GetAnimationName(), () => callback?.Invoke());
    }

    /// <summary>
    /// Builds the clip suffix from the side: L1, L2, R2 or R1, with any other side giving an empty
    /// suffix.
    /// </summary>
    private string GetAnimationName()
    {
        string anim = string.Empty;
        switch (side)
        {
            case Side.Left:
                anim = "L1";
                break;
            case Side.Leftin:
                anim = "L2";
                break;
            case Side.Rightin:
                anim = "R2";
                break;
            case Side.Right:
                anim = "R1";
                break;
        }

        return anim;
    }
}
