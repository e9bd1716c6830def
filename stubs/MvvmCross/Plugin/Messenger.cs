// Stands in for MvvmCross (MvvmCross.Plugin.Messenger): a publish/subscribe hub. Subscriptions are
// weak by default (the token keeps the handler alive); disposing the token unsubscribes. Deliveries
// run on the publishing thread, on the main thread (through the dispatcher) or on the thread pool.
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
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

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        bool HasSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage;
        int CountSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage;
        IList<string> GetSubscriptionTagsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
        void Publish(MvxMessage message);
        void Publish(MvxMessage message, Type messageType);
        void RequestPurge(Type messageType);
        void RequestPurgeAll();
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery { Publisher, MainThread, ThreadPool }

        private sealed class Subscription
        {
            public Guid Id;
            public string Tag;
            public Delivery Delivery;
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

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => SubscribeInternal(deliveryAction, reference, tag, Delivery.Publisher);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => SubscribeInternal(deliveryAction, reference, tag, Delivery.MainThread);

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => SubscribeInternal(deliveryAction, reference, tag, Delivery.ThreadPool);

        private MvxSubscriptionToken SubscribeInternal<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, Delivery delivery) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription { Id = Guid.NewGuid(), Tag = tag, Delivery = delivery };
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

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage => CountSubscriptionsFor<TMessage>() > 0;

        public int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage => Alive(typeof(TMessage)).Count;

        public bool HasSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage => CountSubscriptionsForTag<TMessage>(tag) > 0;

        public int CountSubscriptionsForTag<TMessage>(string tag) where TMessage : MvxMessage
            => Alive(typeof(TMessage)).Count(s => s.Tag == tag);

        public IList<string> GetSubscriptionTagsFor<TMessage>() where TMessage : MvxMessage
            => Alive(typeof(TMessage)).Select(s => s.Tag).ToList();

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
                if (action == null)
                    continue;
                switch (subscription.Delivery)
                {
                    case Delivery.MainThread:
                        MvxMainThreadDispatcher.Run(() => action(message));
                        break;
                    case Delivery.ThreadPool:
                        Task.Run(() =>
                        {
                            try { action(message); }
                            catch (Exception ex) { MvxLog.Warn("Exception in message delivery: " + ex); }
                        });
                        break;
                    default:
                        action(message);
                        break;
                }
            }
        }

        public void RequestPurge(Type messageType) => Alive(messageType);

        public void RequestPurgeAll()
        {
            List<Type> types;
            lock (_lock)
                types = _subscriptions.Keys.ToList();
            foreach (var type in types)
                Alive(type);
        }
    }

    /// <summary>Registers the messenger hub as IMvxMessenger.</summary>
    public class MvxMessengerPlugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
    }
}
