using System;

namespace TinyMessenger
{
    /// <summary>
    /// Messenger hub responsible for taking subscriptions/publications and delivering of messages.
    /// </summary>
    public interface ITinyMessengerHub
    {
        #region Subscribe methods
        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="proxy">Message proxy to use</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with strong 
        /// or weak delivery reference.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="useStrongReferences">True to store a strong reference to the subscriber's delivery action, otherwise stores a weak reference.</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with strong 
        /// or weak delivery reference.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="useStrongReferences">True to store a strong reference to the subscriber's delivery action, otherwise stores a weak reference.</param>
        /// <param name="proxy">Message proxy to use</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with the given filter.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="messageFilter">Filter function</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with the given filter.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="proxy">Message proxy to use</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with the given filter
        /// and strong or weak delivery reference.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="useStrongReferences">True to store a strong reference to the subscriber's delivery action, otherwise stores a weak reference.</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribe to a message type with the given destination and delivery action with the given filter
        /// and strong or weak delivery reference.
        /// 
        /// Messages will be delivered on the calling thread
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="deliveryAction">Delivery action</param>
        /// <param name="messageFilter">Filter function</param>
        /// <param name="useStrongReferences">True to store a strong reference to the subscriber's delivery action, otherwise stores a weak reference.</param>
        /// <param name="proxy">Message proxy to use</param>
        /// <returns>TinyMessageSubscriptionToken used to unsubscribing</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy)
            where TMessage : class, ITinyMessage;
        #endregion

        #region Unsubscribe methods
        /// <summary>
        /// Unsubscribe from a particular message type.
        /// 
        /// Does not throw an exception if the subscription is not found.
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="subscriptionToken">Subscription token received from Subscribe</param>
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
            where TMessage : class, ITinyMessage;
        #endregion

        #region Publish methods
        /// <summary>
        /// Publish a message to any subscribers
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="message">Message to deliver</param>
        void Publish<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publish a message to any subscribers asynchronously
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="message">Message to deliver.</param>
        void PublishAsync<TMessage>(TMessage message)
            where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publish a message to any subscribers asynchronously
        /// </summary>
        /// <typeparam name="TMessage">Type of message</typeparam>
        /// <param name="message">Message to deliver</param>
        /// <param name="callback">Method to be called when all message deliveries have succeeded.</param>
        void PublishAsync<TMessage>(TMessage message, AsyncCallback callback)
            where TMessage : class, ITinyMessage;
        #endregion
    }
}
