// Stand-in for Prism.Forms: Prism.Events (event aggregator, PubSubEvent / PubSubEvent<T>, thread options).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    public enum ThreadOption
    {
        /// <summary>The subscriber runs on the publisher's thread, inside Publish.</summary>
        PublisherThread,
        /// <summary>The subscriber is posted to the UI thread (Device.BeginInvokeOnMainThread).</summary>
        UIThread,
        /// <summary>The subscriber runs on a thread-pool thread.</summary>
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>Keeps one instance of each event type.</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var e))
                {
                    e = new TEventType();
                    _events.Add(typeof(TEventType), e);
                }
                return (TEventType)e;
            }
        }
    }

    /// <summary>
    /// Subscription list shared by both event kinds. Unless keepSubscriberReferenceAlive is true, a subscriber's
    /// target object is held weakly: once it has been collected its subscription is dropped.
    /// </summary>
    public abstract class EventBase
    {
        private sealed class Subscription
        {
            public ThreadOption Option;
            public Delegate Strong;
            public WeakReference Target;
            public MethodInfo Method;
            public Type DelegateType;

            public Delegate Live()
            {
                if (Strong != null)
                    return Strong;
                var target = Target.Target;
                return target == null ? null : Method.CreateDelegate(DelegateType, target);
            }

            public bool Matches(Delegate d)
            {
                if (!Equals(d.GetMethodInfo(), Method))
                    return false;
                return Strong != null ? ReferenceEquals(Strong.Target, d.Target) : ReferenceEquals(Target.Target, d.Target);
            }
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        protected void Add(Delegate action, ThreadOption option, bool keepAlive)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            var s = new Subscription { Option = option, Method = action.GetMethodInfo(), DelegateType = action.GetType() };
            if (keepAlive || action.Target == null)
                s.Strong = action;
            else
                s.Target = new WeakReference(action.Target);
            lock (_subscriptions)
                _subscriptions.Add(s);
        }

        protected void Remove(Delegate action)
        {
            if (action == null)
                return;
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Matches(action));
        }

        /// <summary>Live subscribers at the moment of publishing; collected ones are removed.</summary>
        protected List<KeyValuePair<Delegate, ThreadOption>> Snapshot()
        {
            var list = new List<KeyValuePair<Delegate, ThreadOption>>();
            lock (_subscriptions)
            {
                for (int i = 0; i < _subscriptions.Count; i++)
                {
                    var d = _subscriptions[i].Live();
                    if (d == null)
                        _subscriptions.RemoveAt(i--);
                    else
                        list.Add(new KeyValuePair<Delegate, ThreadOption>(d, _subscriptions[i].Option));
                }
            }
            return list;
        }

        protected static void Dispatch(ThreadOption option, Action call)
        {
            switch (option)
            {
                case ThreadOption.UIThread:
                    Device.BeginInvokeOnMainThread(call);
                    break;
                case ThreadOption.BackgroundThread:
                    Task.Run(call);
                    break;
                default:
                    call();
                    break;
            }
        }
    }

    /// <summary>
    /// Prism's non-generic PubSubEvent also offers Unsubscribe and a keepSubscriberReferenceAlive
    /// overload. Here a subscription can only be added, and it is held weakly unless the delegate
    /// has no target.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => Add(action, ThreadOption.PublisherThread, false);

        public void Subscribe(Action action, ThreadOption threadOption) => Add(action, threadOption, false);

        public void Publish()
        {
            foreach (var s in Snapshot())
            {
                var action = (Action)s.Key;
                Dispatch(s.Value, action);
            }
        }
    }

    /// <summary>
    /// Unlike Prism, Subscribe returns no SubscriptionToken, and there are no overloads taking a
    /// filter predicate or the action alone. A subscriber is removed only by Unsubscribe with a
    /// delegate of the same method and target, or when its target is collected.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption) => Add(action, threadOption, false);

        public void Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Add(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public void Unsubscribe(Action<TPayload> subscriber) => Remove(subscriber);

        public void Publish(TPayload payload)
        {
            foreach (var s in Snapshot())
            {
                var action = (Action<TPayload>)s.Key;
                Dispatch(s.Value, () => action(payload));
            }
        }
    }
}
