using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using Zenject;

namespace com.calnero.managers.cheatManager
{
    /// <summary>
    /// The developer cheats: one instance of every cheat class (the menu injects one when it shows
    /// it), usable only by players the backend marks as staff.
    /// </summary>
    public class CheatManager : BaseManager<CheatManager>
    {
        [Inject] private FluxManager _fluxManager;

        public List<BaseCheat> CheatList { get; private set; } = new List<BaseCheat>();

        protected override bool IsUseAssetLoader => false;

        protected override IEnumerator InitializeManager()
        {
            CheatList = GetType().Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseCheat)) && !t.IsAbstract)
                .OrderBy(t => t.Name)
                .Select(t => (BaseCheat)Activator.CreateInstance(t))
                .ToList();
            SetManagerReady();
            yield break;
        }

        public bool CanCheat()
        {
            return _fluxManager != null && _fluxManager.IsReady() && _fluxManager.IsStaff();
        }
    }
}
