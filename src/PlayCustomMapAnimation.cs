/*
 * Spawns a named animation prefab from Resources and completes when its
 * DestroyAfterParticleEmitComplete component reports done.
 */
using UnityEngine;

public class PlayCustomMapAnimation : CutsceneCommand
{
    public string _prefabName;
    public float _duration;

    public override void Start()
    {
        base.Start();
        GameObject go = Object.Instantiate(Resources.Load<GameObject>($"Animations/MapItemAnimations/{_prefabName}"));
        var destroyAfterParticleEmitComplete = go.GetComponentInChildren<DestroyAfterParticleEmitComplete>();
        destroyAfterParticleEmitComplete.SetDuration(_duration);
        destroyAfterParticleEmitComplete.OnComplete = Complete;
    }

    public override void ProcessCommandData()
    {
        // PrefabName is required; Duration is optional and stays 0 when absent. Example:
        // PrefabName Sparkle loads Animations/MapItemAnimations/Sparkle.
        _prefabName = commandData.GetParam("PrefabName");
        if (commandData.HasParam("Duration"))
            _duration = commandData.GetFloatParam("Duration");
    }
}
