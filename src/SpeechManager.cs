/*
 * Manager that loads the speech bubble collection asset from the "SpeechBubbles" path and answers
 * lookups against it. InitializeManager requests the asset with a callback, waits until no asset
 * is pending and only then marks the manager ready. The lookups therefore rely on
 * SpeechBalloonCollection, which is null until that callback has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;

public class SpeechManager : BaseManager<SpeechManager>
{
    public SpeechBalloonCollection SpeechBalloonCollection;

    private const string CollectionPath = "SpeechBubbles";

    protected override bool CanInitialize()
    {
        return base.CanInitialize();
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<SpeechBalloonCollection>(CollectionPath, (collection) =>
        {
            SpeechBalloonCollection = collection;
        });

        // Waiting here guarantees the callback has assigned the collection before SetManagerReady
        // is called.
        yield return new WaitWhile(IsWaitingAnyAsset);

        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public SpeechBubble FindGroup(string balloonName)
    {
        return SpeechBalloonCollection.FindGroup(balloonName);
    }

    /// <summary>
    /// Filters every group of the given type and picks one at random with GetRandomElement.
    /// </summary>
    public SpeechBubble FindRandomGroupByType(SpeechBubbleType type)
    {
        return SpeechBalloonCollection
            .SpeechBubble.FindAll(speechBubble => speechBubble.Type == type)
            .GetRandomElement();
    }
}
