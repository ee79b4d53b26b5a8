/*
 * Keeps a character busy by playing idle cutscenes one after another. Work asks the idle manager
 * for a cutscene, passing IdleHistory, records it, starts it and calls Work again when it
 * finishes. Cutscenes and skin selection pause this through Stop and resume it through Work. When
 * nothing is found and LeaveOnNothingToDo is set, the character walks to a random spawn point and
 * is destroyed.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class CutsceneAI : CharacterAI
{
    [Inject]
    private CharacterManager _characterManager;

    [Inject]
    private LocatorLoader _locatorLoader;

    [Inject]
    private IdleManager _idleManager;

    [Inject]
    private CutsceneManager _cutsceneManager;

    [SerializeField]
    private bool LeaveOnNothingToDo = false;

    [SerializeField]
    [ReadOnly]
    private List<IdleData> IdleHistory;

    private string _cutsceneName;
    private Cutscene _cutscene;
    private List<MapLocatorGroupComponent> _spawnLocators;

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();

        _spawnLocators = _locatorLoader.GetLocatorGroupList(
            1,
            LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators
        );

        // If a cutscene is already running, work waits until OnCutscene reports that it ended.
        if (!cutsceneManager.IsAnyCutsceneRunning())
        {
            Work();
        }
    }

    protected override void OnCutscene(bool started)
    {
        if (started)
        {
            Stop();
        }
        else
        {
            Work();
        }
    }

    protected override void OnSkinSelection(bool selection, bool cutscene)
    {
        if (cutscene)
        {
            // Skin selection during a cutscene is left for OnCutscene to handle.
            return;
        }

        if (selection)
        {
            Stop();
        }
        else
        {
            Work();
        }
    }

    [Button]
    public void Work()
    {
        IdleData newIdle;
        if (_idleManager.TryFindIdleCutscene(Character.CharacterPanelId, out newIdle, IdleHistory))
        {
            _cutscene = _cutsceneManager.GetCutscene(newIdle.CutsceneName);
            _cutsceneName = _cutscene.CutsceneName;

            // The history grows with every idle played and is handed back on each search.
            IdleHistory.Add(newIdle);

            _cutscene.Start().Then(() => { Work(); });
        }
        else
        {
            Debug.Log(name + " nothing to do.");
            if (LeaveOnNothingToDo)
            {
                Exit();
            }
        }
    }

    [Button]
    private void Stop()
    {
        if (_cutscene != null)
        {
            _cutscene.Pause();
            _cutscene = null;
            _cutsceneName = string.Empty;
        }

        // These steps run even with no cutscene active, so the balloon, movement, coroutines and
        // locator are cleared in every case.
        Character.SpeechBalloon.Hide();

        if (Character.IsMoving)
        {
            Character.Stop();
        }

        StopAllCoroutines();

        RemoveCurrentLocator();
    }

    [Button]
    private void Exit()
    {
        if (GetCurrentLocator() != null && GetCurrentLocator().HasSitLocator())
        {
            // A seated character first stands at its sit locator before walking away.
            Character.Stand(GetCurrentLocator().GetSitLocator().transform.position);
        }
        var spawn = _spawnLocators.GetRandomElement().transform;
        Character.MoveTo(spawn, (isSuccess, status) =>
        {
            // The GameObject name matches the key CharacterManager registered it under, so this
            // lookup finds it.
            _characterManager.DestroyCharacter(name);
        });
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }
}
