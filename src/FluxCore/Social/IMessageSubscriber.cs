using System.Collections.Generic;
using FluxCore.DataGenerator;

namespace FluxCore.Social
{
    public interface IMessageSubscriber : ISubscriber
    {
        /// <summary>
        /// New messages from the inbox, in one batch per sync.
        /// </summary>
        void MessageArrived(List<FluxMessageInfo> messageList);
        void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType);
    }
}
