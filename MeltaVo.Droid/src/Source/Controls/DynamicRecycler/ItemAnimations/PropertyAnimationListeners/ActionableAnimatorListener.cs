/*
 * Passes view-property animator callbacks on to delegates: each callback wraps the holder given at
 * construction and the animated view in a new ViewHolderAnimationInfo and hands it to the matching
 * action. An action may be null, and that callback then does nothing.
 */
using System;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.ViewHolder;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.PropertyAnimationListeners
{
    /// <summary>
    /// Animator listener that runs the given actions, with the holder it was made for.
    /// </summary>
    public class ActionableAnimatorListener : Java.Lang.Object, IViewPropertyAnimatorListener
    {
        /// <summary>
        /// The holder is fixed when the listener is made, so one listener serves one holder; the
        /// view comes from each callback.
        /// </summary>
        private readonly RecyclerView.ViewHolder _viewHolder;
        private readonly Action<ViewHolderAnimationInfo> _onStarted;
        private readonly Action<ViewHolderAnimationInfo> _onCanceled;
        private readonly Action<ViewHolderAnimationInfo> _onEnded;

        public ActionableAnimatorListener(RecyclerView.ViewHolder viewHolder, Action<ViewHolderAnimationInfo> onStarted, Action<ViewHolderAnimationInfo> onCanceled, Action<ViewHolderAnimationInfo> onEnded)
        {
            _viewHolder = viewHolder;
            _onStarted = onStarted;
            _onCanceled = onCanceled;
            _onEnded = onEnded;
        }

        /// <summary>
        /// Every call builds a new info object, so start and end handlers do not share an instance.
        /// </summary>
        public void OnAnimationStart(View view) => _onStarted?.Invoke(new ViewHolderAnimationInfo(_viewHolder, view));

        public void OnAnimationCancel(View view) => _onCanceled?.Invoke(new ViewHolderAnimationInfo(_viewHolder, view));

        public void OnAnimationEnd(View view) => _onEnded?.Invoke(new ViewHolderAnimationInfo(_viewHolder, view));
    }
}
