using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.ViewHolder
{
    /// <summary>
    /// The holder (and the view) an item animation callback is about.
    /// </summary>
    public class ViewHolderAnimationInfo : EventArgs
    {
        public ViewHolderAnimationInfo(RecyclerView.ViewHolder viewHolder, View view)
        {
            ViewHolder = viewHolder;
            View = view;
        }

        public RecyclerView.ViewHolder ViewHolder { get; }

        public View View { get; }
    }
}
