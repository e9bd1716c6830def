using System;
using Android.Runtime;
using Android.Views;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MileFen.Droid.Source.Molecules.ListViews
{
    /// <summary>
    /// View holder of the list views: an MvvmCross view holder whose bindings live in its own
    /// binding context, bound to the row's item.
    /// </summary>
    public class ListViewViewHolder : MvxRecyclerViewHolder
    {
        public ListViewViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }

        protected ListViewViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }
}
