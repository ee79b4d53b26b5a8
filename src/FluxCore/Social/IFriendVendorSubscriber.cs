namespace FluxCore.Social
{
    public interface IFriendVendorSubscriber : ISubscriber
    {
        /// <summary>
        /// Friends got their data from vendor (names, pictures).
        /// </summary>
        void FriendVendorAdded(VendorType vendor);
    }
}
