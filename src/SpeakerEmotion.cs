/*
 * Spawns and animates an emotion marker, a bubble or a mark, attached to a speaker image. Create
 * finds the named entry in a collection loaded once from Resources and instantiates the matching
 * prefab, also cached statically, under the speaker's emotion locator. It mirrors the marker for
 * sides numbered 30 or higher. Enter and Exit play open and close clips by type, and Exit destroys
 * the object before running its callback. Activate and Deactivate are not supported.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerEmotion : BaseDialogElement
{
    private const string EmotionCollectionPath = "Dialog/Emotions/SpeakerEmotionCollection";

    private static SpeakerEmotionCollection _emotionCollection;

    private static SpeakerEmotion _bubbleParent;
    private static SpeakerEmotion _markParent;

    /// <summary>
    /// Set by Create, this selects which clips Enter and Exit play; any value other than Bubble or
    /// Mark throws.
    /// </summary>
    private EmotionType _emotionParent;

    public AnimationControl animator;
    public Image Item;

    private static SpeakerEmotionCollection EmotionCollection
    {
        get
        {
            if (_emotionCollection == null)
                _emotionCollection = Resources.Load<SpeakerEmotionCollection>(EmotionCollectionPath);

            return _emotionCollection;
        }
    }

    public static SpeakerEmotion Create(string emotionName, SpeakerImage owner)
    {
        var data = EmotionCollection.GetByName(emotionName);
        var parent = GetEmotionParent(data.Type);

        var emotion = Instantiate(parent, owner.EmotionLocater.transform);
        emotion._emotionParent = data.Type;
        emotion.transform.localEulerAngles = Vector3.zero;
        // Rotation is reset first so the flip is exactly 180 degrees about y rather than added to
        // the prefab's own angle.
        if ((int) owner.side >= 30)
            emotion.transform.Rotate(0, 180, 0);

        if (emotion.Item != null)
        {
            emotion.Item.sprite = data.Sprite;
            emotion.Item.transform.localEulerAngles = Vector3.zero;
            
            // For marks the item gets its own 180-degree turn, which cancels the parent's mirror
            // so the mark reads unflipped; bubble items stay mirrored with the bubble.
            if ((int) owner.side >= 30 && data.Type == EmotionType.Mark)
                emotion.Item.transform.Rotate(0, 180, 0);
        }
        
        return emotion;
    }

    private static SpeakerEmotion GetEmotionParent(EmotionType emotionParent)
    {
        switch (emotionParent)
        {
            case EmotionType.Bubble:
                if(_bubbleParent == null)
                    _bubbleParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkBubble");
                
                return _bubbleParent;
            
            case EmotionType.Mark:
                if(_markParent == null)
                    _markParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkMark");

                return _markParent;
            
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Enter(Action callback = null)
    {
        switch (_emotionParent)
        {
            case EmotionType.Bubble:
                animator.Play("ThinkBubble_Open_Left", callback);
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Open", callback);
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Exit(Action callback = null)
    {
        switch (_emotionParent)
        {
            case EmotionType.Bubble:
                animator.Play("ThinkBubble_Close", () =>
                {
                    // Destroying before the callback means the caller must not reuse this instance
                    // afterwards.
                    Destroy(gameObject);
                    callback?.Invoke();
                });
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Close", () =>
                {
                    Destroy(gameObject);
                    callback?.Invoke();
                });
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Activate()
    {
        throw new NotSupportedException();
    }

    public override void Deactivate()
    {
        throw new NotSupportedException();
    }
}
