namespace FluxCore.ScriptableObjects
{
    /// <summary>
    /// Why the player chooses between device and cloud progress.
    /// </summary>
    public enum SelectionPopUpTypes
    {
        /// <summary>
        /// The vendor account already holds another player's progress.
        /// </summary>
        VendorConnect,
        /// <summary>
        /// As VendorConnect, while this player is linked to another vendor account.
        /// </summary>
        MultipleVendorConnectOrSwitch,
        NoVendorNoInternet
    }
}
