using System;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.ViewHolder
{
    /// <summary>
    /// A holder that runs its own add and remove animations; the animator prepares it first and
    /// passes the listener that reports the animation back.
    /// </summary>
    public abstract class AnimatedViewHolder : RecyclerView.ViewHolder
    {
        protected AnimatedViewHolder(View itemView) : base(itemView)
        {
        }

        protected AnimatedViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract void OnPreAnimateAddition();

        public abstract void OnPreAnimateRemoval();

        public abstract void AnimateAddImpl(IViewPropertyAnimatorListener listener);

        public abstract void AnimateRemoveImpl(IViewPropertyAnimatorListener listener);
    }
}
