// Stand-in for the railway's SignalR ticket hub: the state of one SignalR connection (its groups and the messages
// not yet confirmed by the client, numbered by a cursor that the client sends back as messageId).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AppBanVe.Backend
{
    sealed class TicketHubClient
    {
        // Cursors keep growing across restarts of the stand-in, so an old messageId never hides new messages.
        static long _sequence = DateTime.UtcNow.Ticks;

        readonly HashSet<string> _groups = new HashSet<string>(StringComparer.Ordinal);
        readonly List<KeyValuePair<long, string>> _pending = new List<KeyValuePair<long, string>>();
        TaskCompletionSource<bool> _arrived = NewSignal();

        public readonly string Token, Id = Guid.NewGuid().ToString();
        public readonly CancellationTokenSource Aborted = new CancellationTokenSource();
        public int Active;
        public DateTime LastSeen = DateTime.UtcNow;

        public TicketHubClient(string token) => Token = token;

        static TaskCompletionSource<bool> NewSignal() => new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public void Touch() => LastSeen = DateTime.UtcNow;

        public void SetGroup(string group, bool member)
        {
            lock (_groups)
            {
                if (member)
                    _groups.Add(group);
                else
                    _groups.Remove(group);
            }
        }

        public bool InGroup(string group)
        {
            lock (_groups)
                return _groups.Contains(group);
        }

        public void Add(string message)
        {
            lock (_pending)
            {
                _pending.Add(new KeyValuePair<long, string>(Interlocked.Increment(ref _sequence), message));
                _arrived.TrySetResult(true);
                _arrived = NewSignal();
            }
        }

        /// <summary>
        /// Drops the messages up to the cursor the client confirmed and returns the others, the cursor after them,
        /// and a task that completes when another message arrives.
        /// </summary>
        public (string[] Messages, long Cursor, Task Arrived) Take(long after)
        {
            lock (_pending)
            {
                _pending.RemoveAll(m => m.Key <= after);
                return (_pending.Select(m => m.Value).ToArray(), _pending.Count > 0 ? _pending[_pending.Count - 1].Key : after, _arrived.Task);
            }
        }
    }
}
