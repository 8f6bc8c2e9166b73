// Stand-in for the maker's Infra.MessageQueue library: our own small replacement with only the two
// types the app names (InitAppService publishes a received MessageRecord as a MessageEvent).
using Prism.Events;

namespace Infra.MessageQueue
{
    /// <summary>One message received from the message queue.</summary>
    public class MessageRecord
    {
    }

    /// <summary>Published through Prism's event aggregator when a message arrives.</summary>
    public class MessageEvent : PubSubEvent<MessageRecord>
    {
    }
}
