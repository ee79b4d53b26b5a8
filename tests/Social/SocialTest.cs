using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Host;
using PuzzleCafe.Installer;
using SignIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Tests.Social
{
    /// <summary>
    /// Players on devices of their own (data paths) sharing one game server; the vendor signs a device in
    /// as the local user the test names. The project's installers bind the managers and the Preloader wires
    /// them.
    /// </summary>
    public abstract class SocialTest : GameTest, IDisposable
    {
        protected SocialInteractionManager Gifts => Get<SocialInteractionManager>();
        protected PopupManager Popup => Get<PopupManager>();
        protected SocialApi Facebook => Get<SocialApiManager>().getSocialApi(VendorType.Facebook);

        protected SocialTest()
        {
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, Path.Combine(DataPath, "server"));
        }

        public new void Dispose()
        {
            base.Dispose();
            Environment.SetEnvironmentVariable(GameServer.FolderVariable, null);
            Environment.SetEnvironmentVariable(SignInService.UserVariable, null);
        }

        /// <summary>
        /// Starts the game on player's device (this device now holds player's id) as the host does, from the
        /// "PreLoader" scene into the main scene, until the gifts are read. signIn: the account the vendor signs in.
        /// </summary>
        protected void StartAs(string player, string signIn = null)
        {
            EngineLoop.Reset(Path.Combine(DataPath, player));
            FluxManager.ChangeFluxUniqueIdentifier(player);
            SignInAs(signIn);
            StartGame(() => Gifts.IsReady() && Get<LifeManager>().IsReady());
        }

        protected static void SignInAs(string account) => Environment.SetEnvironmentVariable(SignInService.UserVariable, account);

        /// <summary>Presses Connect on a Facebook connection button and waits for the result.</summary>
        protected VendorConnectionButton Connect()
        {
            var button = Show<VendorConnectionButton>(b => b.vendor = VendorType.FacebookGame);
            EngineLoop.Click(Field<Button>(button, "ConnectButton").gameObject);
            EngineLoop.Frames(3);
            return button;
        }

        /// <summary>Each player starts, connects Facebook as the account of its name and saves its level.</summary>
        protected void Players(params (string Name, int Level)[] players)
        {
            foreach (var player in players)
            {
                StartAs(player.Name, player.Name);
                Connect();
                SetLevel(player.Level);
            }
        }

        /// <summary>Saves the player's level, sent at once.</summary>
        protected void SetLevel(int level)
        {
            var common = Get<DataManager>().GetFluxData<FluxCommonData>("Common");
            common.Level = level;
            Get<DataManager>().SyncFluxData("Common", common, true);
        }

        /// <summary>A copy of a prefab made of T with its content, set up by prepare, injected as the game's prefabs are, then started.</summary>
        protected T Show<T>(Action<T> prepare = null) where T : Component
        {
            var instance = UnityEngine.Object.Instantiate(EngineLoop.CreatePrefab(typeof(T).Name, typeof(T))).GetComponent<T>();
            prepare?.Invoke(instance);
            Container.InjectGameObject(instance.gameObject);
            EngineLoop.Frame();
            return instance;
        }

        protected T Opened<T>() where T : BasePopup => Popup.GetActivePopup<T>();

        /// <summary>Opens the life request popup as LivesPopup does (send: SendLife, else AskForLives), its rows injected.</summary>
        protected LifeRequestPopup OpenLifeRequest(bool send)
        {
            Popup.Show<LifeRequestPopup>(new LifeRequestPopupData("LifeRequestPopup", send));
            var popup = Opened<LifeRequestPopup>();
            EngineLoop.Frames(2);
            return popup;
        }

        protected static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }
}
