// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
namespace Prism.Events
{
    /// <summary>
    /// Hands out one event object of each type, so that publishers and subscribers meet.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription, for Unsubscribe.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }

    /// <summary>
    /// Holds the subscriptions of an event; Publish calls them on the publisher's thread, in the order
    /// they subscribed. A subscriber may unsubscribe while it is being called.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<KeyValuePair<SubscriptionToken, Action<object>>> _subscriptions = new List<KeyValuePair<SubscriptionToken, Action<object>>>();

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Key == token);
            }
        }

        protected SubscriptionToken SubscribeCore(Action<object> action)
        {
            var token = new SubscriptionToken();
            lock (_subscriptions)
            {
                _subscriptions.Add(new KeyValuePair<SubscriptionToken, Action<object>>(token, action));
            }

            return token;
        }

        protected void PublishCore(object payload)
        {
            KeyValuePair<SubscriptionToken, Action<object>>[] subscriptions;
            lock (_subscriptions)
            {
                subscriptions = _subscriptions.ToArray();
            }

            foreach (var subscription in subscriptions)
            {
                subscription.Value(payload);
            }
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
        {
            ArgumentNullException.ThrowIfNull(action);
            return SubscribeCore(_ => action());
        }

        public void Publish()
        {
            PublishCore(null);
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            ArgumentNullException.ThrowIfNull(action);
            return SubscribeCore(payload => action((TPayload)payload));
        }

        public void Publish(TPayload payload)
        {
            PublishCore(payload);
        }
    }
}
