namespace FluxCore.Social
{
    /// <summary>
    /// The content of a message from one player to another.
    /// </summary>
    public class FluxMessageBase
    {
        public string ReceiverId { get; set; }

        public FluxMessageBase(string receiverId)
        {
            ReceiverId = receiverId;
        }
    }
}
