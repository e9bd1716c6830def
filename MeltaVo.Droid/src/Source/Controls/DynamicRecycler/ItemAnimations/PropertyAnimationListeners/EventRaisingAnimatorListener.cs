/*
 * Turns animator callbacks for the holder given at construction into .NET events: each callback
 * builds a fresh ViewHolderAnimationInfo from that holder and the animated view and raises the
 * matching event with this listener as sender. An event with no subscribers is simply skipped.
 */
using System;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.ViewHolder;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.PropertyAnimationListeners
{
    /// <summary>
    /// Animator listener that raises an event per callback, with the holder it was made for.
    /// </summary>
    public class EventRaisingAnimatorListener : Java.Lang.Object, IViewPropertyAnimatorListener
    {
        private readonly RecyclerView.ViewHolder _viewHolder;

        /// <summary>
        /// Handlers have to be attached before the animation runs; a callback that has already
        /// fired is not replayed.
        /// </summary>
        public event EventHandler<ViewHolderAnimationInfo> OnAnimationStarted;
        public event EventHandler<ViewHolderAnimationInfo> OnAnimationCanceled;
        public event EventHandler<ViewHolderAnimationInfo> OnAnimationEnded;

        public EventRaisingAnimatorListener(RecyclerView.ViewHolder viewHolder)
        {
            _viewHolder = viewHolder;
        }

        /// <summary>
        /// The sender is the listener, not the view; the view is in the event args.
        /// </summary>
        public void OnAnimationStart(View view) => OnAnimationStarted?.Invoke(this, new ViewHolderAnimationInfo(_viewHolder, view));

        public void OnAnimationCancel(View view) => OnAnimationCanceled?.Invoke(this, new ViewHolderAnimationInfo(_viewHolder, view));

        public void OnAnimationEnd(View view) => OnAnimationEnded?.Invoke(this, new ViewHolderAnimationInfo(_viewHolder, view));
    }
}
