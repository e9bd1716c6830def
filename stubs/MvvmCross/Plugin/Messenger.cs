// Stands in for MvvmCross (MvvmCross.Plugin.Messenger): a publish/subscribe hub. Subscriptions are
// weak by default (the token keeps the handler alive); disposing the token unsubscribes. Deliveries
// run on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.IoC;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly object[] _dependentObjects;
        private Action _disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            _disposeMe = disposeMe;
            _dependentObjects = dependentObjects;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            var action = _disposeMe;
            _disposeMe = null;
            action?.Invoke();
        }
    }

    /// <summary>
    /// This is narrower than the MvvmCross messenger, which also offers main-thread and thread-pool
    /// subscriptions, subscription counts, tag queries and purge requests.
    /// </summary>
    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        void Publish(MvxMessage message);
        void Publish(MvxMessage message, Type messageType);
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Guid Id;
            public Action<object> Strong;
            public WeakReference<Delegate> Weak;
            public Func<Delegate, Action<object>> Wrap;

            public Action<object> GetAction()
            {
                if (Strong != null)
                    return Strong;
                return Weak.TryGetTarget(out var target) ? Wrap(target) : null;
            }
        }

        private readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();
        private readonly object _lock = new object();

        /// <summary>
        /// The tag is accepted but never stored, so it has no effect here, unlike MvvmCross, which
        /// keeps it for its tag queries.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription { Id = Guid.NewGuid() };
            if (reference == MvxReference.Strong)
                subscription.Strong = m => deliveryAction((TMessage)m);
            else
            {
                subscription.Weak = new WeakReference<Delegate>(deliveryAction);
                subscription.Wrap = d => m => ((Action<TMessage>)d)((TMessage)m);
            }
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var forType))
                    _subscriptions[typeof(TMessage)] = forType = new Dictionary<Guid, Subscription>();
                forType[subscription.Id] = subscription;
            }
            // The token holds the handler strongly, so a weak subscription lives as long as its token.
            return new MvxSubscriptionToken(subscription.Id, () => Unsubscribe(typeof(TMessage), subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            if (mvxSubscriptionId == null)
                return;
            Unsubscribe(typeof(TMessage), mvxSubscriptionId.Id);
        }

        private void Unsubscribe(Type messageType, Guid id)
        {
            lock (_lock)
            {
                if (_subscriptions.TryGetValue(messageType, out var forType))
                {
                    forType.Remove(id);
                    if (forType.Count == 0)
                        _subscriptions.Remove(messageType);
                }
            }
        }

        private List<Subscription> Alive(Type messageType)
        {
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(messageType, out var forType))
                    return new List<Subscription>();
                foreach (var dead in forType.Values.Where(s => s.GetAction() == null).Select(s => s.Id).ToList())
                    forType.Remove(dead);
                return forType.Values.ToList();
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage => Publish(message, typeof(TMessage));

        public void Publish(MvxMessage message) => Publish(message, message?.GetType());

        public void Publish(MvxMessage message, Type messageType)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (messageType == null)
                messageType = message.GetType();
            foreach (var subscription in Alive(messageType))
            {
                var action = subscription.GetAction();
                if (action != null)
                    action(message);
            }
        }
    }

    /// <summary>Registers the messenger hub as IMvxMessenger.</summary>
    public class MvxMessengerPlugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
    }
}
