using FluxCore.Social;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A request to be sent a gift of GiftType.
    /// </summary>
    public class FluxGiftRequestMessage : FluxMessageBase
    {
        public int GiftType { get; set; }
        public int Amount { get; set; }

        public FluxGiftRequestMessage(string receiverId, int giftType, int amount) : base(receiverId)
        {
            GiftType = giftType;
            Amount = amount;
        }
    }
}
