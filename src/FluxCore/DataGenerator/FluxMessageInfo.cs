using FluxCore.Social;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A received message: its server id, sender, type, content and state.
    /// </summary>
    public class FluxMessageInfo
    {
        public string Id { get; set; }
        public string senderId { get; set; }
        public FluxMessageType MessageType { get; set; }
        public FluxMessageBase Message { get; set; }
        public MessageState State { get; private set; } = MessageState.VALID;

        public void ChangeState(MessageState state)
        {
            State = state;
        }
    }
}
