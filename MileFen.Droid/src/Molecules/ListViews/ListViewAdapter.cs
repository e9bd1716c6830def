using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MileFen.Droid.Source.Molecules.ListViews
{
    /// <summary>
    /// Adapter of the list views: shows the items of ItemsSource, each in a ListViewViewHolder
    /// inflated from the template selector's layout. A tap on a row goes to the holder's
    /// OnItemViewClick and then to the adapter's, which runs ItemClick with the row's item.
    /// </summary>
    public class ListViewAdapter : MvxRecyclerAdapter
    {
        public ListViewAdapter() : this(CreateCurrentBindingContext())
        {
        }

        public ListViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        /// <summary>
        /// A binding context on the current activity, for adapters created without one.
        /// </summary>
        internal static IMvxAndroidBindingContext CreateCurrentBindingContext()
        {
            var context = Extentions.OverlayExtensions.CurrentActivity;
            return context == null ? null : new MvxAndroidBindingContext(context, new MvvmCross.Platforms.Android.Binding.Views.MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)));
        }

        protected ListViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            var layoutId = ItemTemplateSelector?.GetItemLayoutId(viewType) ?? 0;
            var view = itemBindingContext.BindingInflate(layoutId, parent, false);
            return new ListViewViewHolder(view, itemBindingContext);
        }
    }
}
