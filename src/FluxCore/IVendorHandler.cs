using System;
using System.Collections.Generic;
using FluxCore.ScriptableObjects;

namespace FluxCore
{
    /// <summary>
    /// The game's side of a vendor connection: progress, results, the first-connect reward, the
    /// choice between device and cloud progress, and the restart on an account switch.
    /// </summary>
    public interface IVendorHandler
    {
        void startLoading(VendorType vt);
        void endLoading();
        void giveReward(VendorType vt);
        /// <summary>
        /// Switches the player to the user anonId (the game restarts).
        /// </summary>
        void reload(string anonId);
        /// <summary>
        /// Clears what the client keeps of the player being left.
        /// </summary>
        void cleanUpClient(FluxCoreClient client);
        /// <summary>
        /// Called after each shown result of the connections that follow.
        /// </summary>
        void setOnComplete(Action oc);
        void ShowInfo(ConnectionResult cr);
        /// <summary>
        /// Shows the result, then runs callback.
        /// </summary>
        void ShowInfo(ConnectionResult cr, Action callback);
        /// <summary>
        /// chooseFunction(true) keeps the device's progress, (false) takes the cloud's;
        /// cancelFunction drops the connection.
        /// </summary>
        void ShowSelectionPopUp(VendorType vt, Dictionary<string, SerializableData> dataLocal, Dictionary<string, SerializableData> dataRemote,
            SelectionPopUpTypes popupType, Action<bool> chooseFunction, Action cancelFunction);
    }
}
