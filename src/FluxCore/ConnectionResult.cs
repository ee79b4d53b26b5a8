namespace FluxCore
{
    /// <summary>
    /// Outcome of a vendor connection, shown to the player by the IVendorHandler.
    /// </summary>
    public enum ConnectionResult
    {
        /// <summary>
        /// The vendor account was linked to this player.
        /// </summary>
        Success,
        /// <summary>
        /// The vendor account was already this player's.
        /// </summary>
        LoginSuccess,
        LogOut,
        Fail,
        Banned,
        /// <summary>
        /// The account would need a new player, which is not allowed.
        /// </summary>
        CannotCreate
    }
}
