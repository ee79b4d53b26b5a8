using FluxCore.Social;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A gift of GiftType from one player to another.
    /// </summary>
    public class FluxGiftMessage : FluxMessageBase
    {
        public int GiftType { get; set; }
        public int Amount { get; set; }

        public FluxGiftMessage(string receiverId, int giftType, int amount) : base(receiverId)
        {
            GiftType = giftType;
            Amount = amount;
        }
    }
}
