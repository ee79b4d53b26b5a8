/*
 * Tracks which tutorials the player has completed and persists them in the "Tutorial" flux data
 * through DataManager. Initialization waits until DataManager is ready, then loads the saved
 * entries synchronously and marks the manager ready without using the asset loader. Completions
 * are stored as the tutorial enum's name mapped to 1, and each new completion triggers a save.
 */
using System.Collections;
using System.Collections.Generic;
using BabyFood.Scripts.Core;
using BabyFood.Scripts.ServerSide.Services;
using BabyFood.Scripts.ServerSide.Services.SessionInformation;
using com.calnero.managers.exchangeManager;
using FluxCore;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenject;
using com.calnero.managers;
 
namespace com.calnero.puzzlecafe
{
    public sealed class TutorialManager : BaseManager<TutorialManager>
    {


        [Inject]
        private DataManager _dataManager;

        protected override bool IsUseAssetLoader
        {
            get => false;
        }

        /// <summary>
        /// Keys are TutorialDataType names, so renaming an enum member makes its saved completion
        /// unreachable.
        /// </summary>
        private readonly Dictionary<string, int> _tutorialData = new Dictionary<string, int>();
 
        protected override bool CanInitialize()
        {
            return base.CanInitialize() && _dataManager.IsReady();
        }

        protected override IEnumerator InitializeManager()
        {
            LoadFluxData();
            SetManagerReady();
            yield break;
        }

        public bool IsTutorialComplete(TutorialDataType tutorialDataType)
        {
            return _tutorialData.ContainsKey(tutorialDataType.ToString());
        }
        
        /// <summary>
        /// A tutorial that is already complete is ignored and triggers no save.
        /// </summary>
        public void CompleteTutorial(TutorialDataType tutorialDataType)
        {
            if (!_tutorialData.ContainsKey(tutorialDataType.ToString()))
            {
                _tutorialData.Add(tutorialDataType.ToString(), 1);
                Save();
            }
        }
 
        /// <summary>
        /// Rewrites the stored tutorialInfo from the in-memory dictionary and syncs it, immediately
        /// when isImmediate is true. When no "Tutorial" flux data exists, nothing is saved and
        /// nothing is logged.
        /// </summary>
        protected override void SaveFluxData(bool isImmediate)
        {
            var data = _dataManager.GetFluxData<FluxTutorialData>("Tutorial");
            if (data != null)
            {
                data.tutorialInfo.Clear();
                foreach (var key in _tutorialData.Keys)
                {
                    data.tutorialInfo.Add(key,_tutorialData[key]);
                }
                _dataManager.SyncFluxData("Tutorial", data, isImmediate);
                LogManager.sendLogEvent("FluxData Saved For TutorialManager", LogPriority.HIGH, "TutorialManager", "SaveFluxData");
            }
        }

        /// <summary>
        /// Replaces the in-memory entries with the stored ones. When no flux data exists, the
        /// current dictionary is left as it was.
        /// </summary>
        protected override void LoadFluxData()
        {
            var data = _dataManager.GetFluxData<FluxTutorialData>("Tutorial");
            if (data != null)
            {
                _tutorialData.Clear();
                foreach (var key in data.tutorialInfo.Keys)
                {
                    _tutorialData.Add(key, data.tutorialInfo[key]);
                }
                LogManager.sendLogEvent("FluxData is loaded", LogPriority.HIGH, "TutorialManager", "LoadFluxData");
            }
        }

        public override void AddDelegate(ISubscriber subscriber)
        {
    
        }

        public override void RemoveDelegate(ISubscriber subscriber)
        {
  
        }
    }
}
