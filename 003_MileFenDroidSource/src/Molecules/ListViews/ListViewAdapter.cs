using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MileFen.Droid.Source.Molecules.ListViews
{
    /// <summary>
    /// Adapter of the list views: shows the items of ItemsSource, each in a ListViewViewHolder
    /// inflated from the template selector's layout. A tap on a row goes to OnItemViewClick,
    /// which runs ItemClick with the row's item (a long press: OnItemViewLongClick, ItemLongClick).
    /// </summary>
    public class ListViewAdapter : MvxRecyclerAdapter
    {
        private readonly HashSet<RecyclerView.ViewHolder> _hookedHolders = new();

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

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            if (holder?.ItemView != null && _hookedHolders.Add(holder))
            {
                holder.ItemView.Click += (sender, e) => OnItemViewClick(holder, e);
                holder.ItemView.LongClick += (sender, e) => OnItemViewLongClick(holder, e);
            }
        }

        protected virtual void OnItemViewClick(object sender, EventArgs e)
        {
            var item = (sender as IMvxRecyclerViewHolder)?.DataContext;
            if (ItemClick != null && ItemClick.CanExecute(item))
            {
                ItemClick.Execute(item);
            }
        }

        protected virtual void OnItemViewLongClick(object sender, EventArgs e)
        {
            var item = (sender as IMvxRecyclerViewHolder)?.DataContext;
            if (e is View.LongClickEventArgs longClick)
            {
                longClick.Handled = ItemLongClick != null;
            }
            if (ItemLongClick != null && ItemLongClick.CanExecute(item))
            {
                ItemLongClick.Execute(item);
            }
        }
    }
}
