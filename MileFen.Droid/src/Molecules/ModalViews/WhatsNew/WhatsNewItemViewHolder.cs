using System;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MileFen.Droid.Source.Molecules.ModalViews.WhatsNew
{
    /// <summary>
    /// View holder of one what's-new page; ImageSizeMode tells the layout listener how much of
    /// the card the image may take.
    /// </summary>
    public class WhatsNewItemViewHolder : ListViewViewHolder
    {
        public WhatsNewItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
        }

        protected WhatsNewItemViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public WhatsNewModalViewImageSizeMode ImageSizeMode { get; set; }
    }
}
