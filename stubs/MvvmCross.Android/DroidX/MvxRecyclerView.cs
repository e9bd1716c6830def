// Stands in for MvvmCross.DroidX.RecyclerView (and .ItemTemplates): MvxRecyclerView and MvxRecyclerAdapter
// (ItemsSource followed through INotifyCollectionChanged, ItemClick/ItemLongClick commands, template selectors
// choosing the item layout), and view holders whose binding context's data context is their item. The layout's
// MvxItemTemplate attribute ("@layout/item_x" or "item_x") gives the item layout; item views are inflated with
// BindingInflate, so their MvxBind attributes bind to the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.DroidX.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }
        int GetItemViewType(object forItemObject);
        int GetItemLayoutId(int fromViewType);
    }

    /// <summary>One layout for every item.</summary>
    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        public MvxDefaultTemplateSelector()
        {
        }

        public MvxDefaultTemplateSelector(int itemTemplateId)
        {
            ItemTemplateId = itemTemplateId;
        }

        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject) => 0;

        public int GetItemLayoutId(int fromViewType) => ItemTemplateId;
    }

    public abstract class MvxTemplateSelector<TItem> : IMvxTemplateSelector where TItem : class
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject) => SelectItemViewType(forItemObject as TItem);

        public abstract int GetItemLayoutId(int fromViewType);

        protected abstract int SelectItemViewType(TItem forItemObject);
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    using RecyclerViewWidget = AndroidX.RecyclerView.Widget.RecyclerView;

    public interface IMvxRecyclerViewHolder : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
        int Id { get; set; }
        event EventHandler<EventArgs> Click;
        event EventHandler<EventArgs> LongClick;
        void OnAttachedToWindow();
        void OnDetachedFromWindow();
        void OnViewRecycled();
    }

    /// <summary>
    /// A view holder whose bindings follow its item (the data context); a tap on its item view goes to its
    /// OnItemViewClick, which raises Click (the adapter runs its ItemClick command from there).
    /// </summary>
    public class MvxRecyclerViewHolder : RecyclerViewWidget.ViewHolder, IMvxRecyclerViewHolder
    {
        public MvxRecyclerViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView)
        {
            BindingContext = context ?? new MvxAndroidBindingContext(itemView.Context, null);
            itemView.Click += OnItemViewClick;
            itemView.LongClick += OnItemViewLongClick;
        }

        protected MvxRecyclerViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        public int Id { get; set; } = -1;

        public event EventHandler<EventArgs> Click;
        public event EventHandler<EventArgs> LongClick;

        protected virtual void OnItemViewClick(object sender, EventArgs e) => Click?.Invoke(this, e);

        protected virtual void OnItemViewLongClick(object sender, View.LongClickEventArgs e) => LongClick?.Invoke(this, e);

        /// <summary>
        /// Empty in this stub, as are the detach and recycle hooks below, so a holder keeps its
        /// data context while it is off screen. In MvvmCross, detaching stores the data context and
        /// clears it, attaching puts it back, and recycling clears it.
        /// </summary>
        public virtual void OnAttachedToWindow()
        {
        }

        public virtual void OnDetachedFromWindow()
        {
        }

        public virtual void OnViewRecycled()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ItemView != null)
                {
                    ItemView.Click -= OnItemViewClick;
                    ItemView.LongClick -= OnItemViewLongClick;
                }
                BindingContext?.ClearAllBindings();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>Items from ItemsSource; each view holder inflated from the selector's layout with its own binding context.</summary>
    public class MvxRecyclerAdapter : RecyclerViewWidget.Adapter
    {
        private IEnumerable _itemsSource;
        private INotifyCollectionChanged _observed;
        private IMvxTemplateSelector _itemTemplateSelector;

        public MvxRecyclerAdapter() : this(null)
        {
        }

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext ?? new MvxAndroidBindingContext(global::Android.AndroidHost.CurrentActivity, null);
        }

        public IMvxAndroidBindingContext BindingContext { get; set; }

        public ICommand ItemClick { get; set; }

        public ICommand ItemLongClick { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set => SetItemsSource(value);
        }

        public virtual IMvxTemplateSelector ItemTemplateSelector
        {
            get => _itemTemplateSelector;
            set
            {
                if (ReferenceEquals(_itemTemplateSelector, value))
                    return;
                _itemTemplateSelector = value;
                if (_itemsSource != null)
                    NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource.Count();

        public virtual object GetItem(int viewPosition) => _itemsSource?.ElementAt(viewPosition);

        public override int GetItemViewType(int position)
            => ItemTemplateSelector?.GetItemViewType(GetItem(position)) ?? 0;

        public override RecyclerViewWidget.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext?.LayoutInflaterHolder);
            var view = InflateViewForHolder(parent, viewType, itemBindingContext);
            return new MvxRecyclerViewHolder(view, itemBindingContext);
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxAndroidBindingContext bindingContext)
        {
            var layoutId = ItemTemplateSelector?.GetItemLayoutId(viewType) ?? 0;
            return bindingContext.BindingInflate(layoutId, parent, false);
        }

        public override void OnBindViewHolder(RecyclerViewWidget.ViewHolder holder, int position)
        {
            var dataContext = GetItem(position);
            if (holder is IMvxRecyclerViewHolder viewHolder)
            {
                viewHolder.DataContext = dataContext;
                if (viewHolder.Id == -1)
                    viewHolder.Id = holder.AdapterPosition;
                viewHolder.Click -= OnItemViewClick;
                viewHolder.Click += OnItemViewClick;
                viewHolder.LongClick -= OnItemViewLongClick;
                viewHolder.LongClick += OnItemViewLongClick;
            }
            OnMvxViewHolderBound(holder, position, dataContext);
        }

        /// <summary>A tap on a holder's row: ItemClick with the holder's item.</summary>
        protected virtual void OnItemViewClick(object sender, EventArgs e) => Execute(ItemClick, sender);

        protected virtual void OnItemViewLongClick(object sender, EventArgs e)
        {
            if (e is View.LongClickEventArgs longClick)
                longClick.Handled = ItemLongClick != null;
            Execute(ItemLongClick, sender);
        }

        private static void Execute(ICommand command, object holder)
        {
            var item = (holder as IMvxRecyclerViewHolder)?.DataContext;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        protected virtual void OnMvxViewHolderBound(RecyclerViewWidget.ViewHolder holder, int position, object dataContext)
        {
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
            (holder as IMvxRecyclerViewHolder)?.OnAttachedToWindow();
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            (holder as IMvxRecyclerViewHolder)?.OnDetachedFromWindow();
            base.OnViewDetachedFromWindow(holder);
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            (holder as IMvxRecyclerViewHolder)?.OnViewRecycled();
            base.OnViewRecycled(holder);
        }

        protected virtual void SetItemsSource(IEnumerable value)
        {
            if (ReferenceEquals(_itemsSource, value))
                return;
            if (_observed != null)
                _observed.CollectionChanged -= OnItemsSourceCollectionChanged;
            _itemsSource = value;
            _observed = value as INotifyCollectionChanged;
            if (_observed != null)
                _observed.CollectionChanged += OnItemsSourceCollectionChanged;
            NotifyDataSetChanged();
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            => MvxMainThreadDispatcher.Run(() => NotifyDataSetChanged(e));

        /// <summary>
        /// Move goes to the default branch here and refreshes the whole list. MvvmCross's adapter
        /// reports a move with NotifyItemMoved instead.
        /// </summary>
        public virtual void NotifyDataSetChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add when e.NewItems != null:
                    NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);
                    break;
                case NotifyCollectionChangedAction.Remove when e.OldItems != null:
                    NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
                    break;
                case NotifyCollectionChangedAction.Replace when e.NewItems != null:
                    NotifyItemRangeChanged(e.NewStartingIndex, e.NewItems.Count);
                    break;
                default:
                    NotifyDataSetChanged();
                    break;
            }
        }
    }

    /// <summary>A RecyclerView with an MvxRecyclerAdapter (vertical linear layout by default).</summary>
    public class MvxRecyclerView : RecyclerViewWidget
    {
        private MvxRecyclerAdapter _adapter;

        public MvxRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0, new MvxRecyclerAdapter(
            new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)))))
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, MvxRecyclerAdapter adapter) : base(context, attrs, defStyle)
        {
            SetLayoutManager(new LinearLayoutManager(context));
            Adapter = adapter;
            var template = attrs?.GetAttributeValue(null, "MvxItemTemplate");
            if (!string.IsNullOrEmpty(template))
            {
                var resources = global::Android.AndroidHost.Resources;
                var templateId = template.StartsWith("@") ? resources.GetReferenceId(template) : resources.GetId("layout", template);
                if (templateId == 0)
                    Log.Warn("MvxRecyclerView", "MvxItemTemplate " + template + ": no such layout");
                else
                    ItemTemplateId = templateId;
            }
        }

        protected MvxRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MvxRecyclerAdapter Adapter
        {
            get => _adapter;
            set
            {
                var existing = _adapter;
                if (ReferenceEquals(existing, value))
                    return;
                if (value != null && existing != null)
                {
                    value.ItemsSource ??= existing.ItemsSource;
                    value.ItemTemplateSelector ??= existing.ItemTemplateSelector;
                    value.ItemClick ??= existing.ItemClick;
                    value.ItemLongClick ??= existing.ItemLongClick;
                }
                _adapter = value;
                SetAdapter(value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set
            {
                if (Adapter != null)
                    Adapter.ItemsSource = value;
            }
        }

        public int ItemTemplateId
        {
            // In this stub the getter returns the selector's id whatever type the selector is.
            // MvvmCross throws InvalidOperationException here when the selector is not an
            // MvxDefaultTemplateSelector.
            get => Adapter?.ItemTemplateSelector?.ItemTemplateId ?? 0;
            set
            {
                if (Adapter != null)
                    Adapter.ItemTemplateSelector = new MvxDefaultTemplateSelector(value);
            }
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set
            {
                if (Adapter != null)
                    Adapter.ItemClick = value;
            }
        }
    }
}
