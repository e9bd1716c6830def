// Stands in for MvvmCross (MvvmCross.WeakSubscription): event subscriptions that do not keep the
// subscriber alive; disposing the returned object unsubscribes.
using System;
using System.Collections.Specialized;
using System.Reflection;

namespace MvvmCross.WeakSubscription
{
    /// <summary>Holds the handler's target weakly and removes itself once the target is gone.</summary>
    public abstract class MvxWeakEventSubscription<TSource, TEventArgs> : IDisposable where TSource : class
    {
        private readonly WeakReference<TSource> _source;
        private readonly WeakReference _target;
        private readonly MethodInfo _method;
        private readonly Delegate _staticHandler;
        private bool _subscribed;

        protected MvxWeakEventSubscription(TSource source, Delegate handler)
        {
            _source = new WeakReference<TSource>(source ?? throw new ArgumentNullException(nameof(source)));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            if (handler.Target == null)
                _staticHandler = handler;
            else
                _target = new WeakReference(handler.Target);
            _method = handler.Method;
        }

        protected void Subscribe()
        {
            if (_source.TryGetTarget(out var source))
            {
                AddEventHandler(source);
                _subscribed = true;
            }
        }

        protected abstract void AddEventHandler(TSource source);
        protected abstract void RemoveEventHandler(TSource source);

        protected void OnSourceEvent(object sender, TEventArgs e)
        {
            if (_staticHandler != null)
            {
                try
                {
                    _staticHandler.DynamicInvoke(sender, e);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
                return;
            }
            var target = _target.Target;
            if (target == null)
            {
                Dispose();
                return;
            }
            try
            {
                _method.Invoke(target, new object[] { sender, e });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        public void Dispose()
        {
            if (!_subscribed)
                return;
            _subscribed = false;
            if (_source.TryGetTarget(out var source))
                RemoveEventHandler(source);
        }
    }

    public class MvxNotifyCollectionChangedEventSubscription : MvxWeakEventSubscription<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>
    {
        public MvxNotifyCollectionChangedEventSubscription(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
            : base(source, handler)
        {
            Subscribe();
        }

        protected override void AddEventHandler(INotifyCollectionChanged source) => source.CollectionChanged += Handle;
        protected override void RemoveEventHandler(INotifyCollectionChanged source) => source.CollectionChanged -= Handle;
        private void Handle(object sender, NotifyCollectionChangedEventArgs e) => OnSourceEvent(sender, e);
    }

    public static class MvxWeakSubscriptionExtensions
    {
        public static MvxNotifyCollectionChangedEventSubscription WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
            => new MvxNotifyCollectionChangedEventSubscription(source, eventHandler);
    }
}
