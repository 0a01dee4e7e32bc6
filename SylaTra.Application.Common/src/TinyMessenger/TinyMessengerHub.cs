// A small working replacement for TinyMessenger's TinyMessengerHub, written from the calls this
// app makes. It is not the TinyMessenger library. Subscriptions always hold strong references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TinyMessenger
{
    /// <summary>
    /// Keeps subscriptions in one list and delivers published messages to those whose type and
    /// filter match.
    /// </summary>
    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        /// <summary>
        /// Pairs each subscription with the proxy that delivers to it; this list is the hub's only
        /// state, and every access to it is made under a lock on the list itself.
        /// </summary>
        private readonly List<(ITinyMessageProxy Proxy, ITinyMessageSubscription Subscription)> _subscriptions = new List<(ITinyMessageProxy, ITinyMessageSubscription)>();

        /// <summary>
        /// All eight Subscribe overloads funnel into Add, passing only the action, the filter and
        /// the proxy.
        /// </summary>
        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : class, ITinyMessage
            => Add(deliveryAction, null, null);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
            => Add(deliveryAction, null, proxy);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences) where TMessage : class, ITinyMessage
            => Add(deliveryAction, null, null);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
            => Add(deliveryAction, null, proxy);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter) where TMessage : class, ITinyMessage
            => Add(deliveryAction, messageFilter, null);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
            => Add(deliveryAction, messageFilter, proxy);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences) where TMessage : class, ITinyMessage
            => Add(deliveryAction, messageFilter, null);

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
            => Add(deliveryAction, messageFilter, proxy);

        /// <summary>
        /// Removes every subscription matching the token, whatever TMessage is given; a token that
        /// matches nothing leaves the list unchanged.
        /// </summary>
        public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken) where TMessage : class, ITinyMessage
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Subscription.SubscriptionToken == subscriptionToken);
        }

        /// <summary>
        /// Delivers to every subscription whose message type the message is, so a message
        /// published as ITinyMessage still reaches the subscribers of its own type.
        /// </summary>
        public void Publish<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            List<(ITinyMessageProxy Proxy, ITinyMessageSubscription Subscription)> subscriptions;
            // Matching subscriptions are copied under the lock and delivered outside it, so a
            // delivery action can subscribe or unsubscribe without changing the list being
            // iterated; such changes take effect from the next publish.
            lock (_subscriptions)
                subscriptions = _subscriptions.Where(s => s.Subscription.ShouldAttemptDelivery(message)).ToList();

            foreach (var s in subscriptions)
                s.Proxy.Deliver(message, s.Subscription);
        }

        public void PublishAsync<TMessage>(TMessage message) where TMessage : class, ITinyMessage
        {
            // Runs Publish on a thread-pool task and returns without waiting; the caller gets no
            // task to await.
            Task.Run(() => Publish(message));
        }

        public void PublishAsync<TMessage>(TMessage message, AsyncCallback callback) where TMessage : class, ITinyMessage
        {
            // The callback receives the finished task as its IAsyncResult, which Task implements;
            // with no continuation condition it runs whether Publish completed or threw.
            Task.Run(() => Publish(message)).ContinueWith(t => callback?.Invoke(t));
        }

        private TinyMessageSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy) where TMessage : class, ITinyMessage
        {
            // A null filter becomes one that accepts every message, so ShouldAttemptDelivery then
            // checks only the type; a null proxy becomes the default proxy.
            var subscription = new Subscription<TMessage>(deliveryAction, messageFilter ?? (m => true));
            lock (_subscriptions)
                _subscriptions.Add((proxy ?? DefaultTinyMessageProxy.Instance, subscription));
            // Returns the token that Unsubscribe later matches on.
            return subscription.SubscriptionToken;
        }

        /// <summary>
        /// Keeps the typed action and filter behind the untyped ITinyMessageSubscription interface
        /// that the hub stores.
        /// </summary>
        private sealed class Subscription<TMessage> : ITinyMessageSubscription where TMessage : class, ITinyMessage
        {
            private readonly Action<TMessage> _deliveryAction;
            private readonly Func<TMessage, bool> _messageFilter;

            public Subscription(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            {
                _deliveryAction = deliveryAction;
                _messageFilter = messageFilter;
            }

            /// <summary>
            /// Each subscription creates its own token once, when it is constructed.
            /// </summary>
            public TinyMessageSubscriptionToken SubscriptionToken { get; } = new TinyMessageSubscriptionToken();

            /// <summary>
            /// The type test runs first, so the filter sees only messages of TMessage or a derived
            /// type; e.g. a subscriber to ITinyMessage receives every message, while a subscriber
            /// to CartAmountMessage skips an AlertCountMessage.
            /// </summary>
            public bool ShouldAttemptDelivery(ITinyMessage message) => message is TMessage m && _messageFilter(m);

            /// <summary>
            /// The cast holds for messages that passed ShouldAttemptDelivery, which Publish checks
            /// before handing the same message to the proxy.
            /// </summary>
            public void Deliver(ITinyMessage message) => _deliveryAction((TMessage)message);
        }
    }
}
