/*
 * Setting CategoryItems rebuilds two caches: the flat display list and the flat index of each
 * category header. It then refreshes the RecyclerView. GetItemViewType uses the header indexes to
 * tell headers from items, and picks an item's row type from its AppSettingItemType.
 * OnBindViewHolder re-derives that type to cast the holder and fill it. Row holders report toggles
 * through OnSimpleItemClicked, which writes ItemOn into the model before raising
 * SimpleItemClicked. A single footer text view is built in the constructor and is shared by every
 * footer holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Base.AppSettings.ViewHolders;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Base.AppSettings
{
    /// <summary>
    /// Recyclers Adapter that takes a list of setting categories and shows them as a flat list:
    /// each category is followed by its items, which are shown as a switch, checkbox or checkmark item.
    /// </summary>
    public class AppSettingsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids returned by GetItemViewType and switched on in OnCreateViewHolder and
        /// OnBindViewHolder.
        /// </summary>
        private static class SettingItemViewTypes
        {
            public const int Category = 0;
            public const int SimpleItem = 1;
            public const int CheckboxItem = 2;
            public const int Footer = 3;
            public const int CheckmarkItem = 4;
        }

        protected LayoutInflater mLayoutInflater;
        private AppCompatTextView mFooterView;
        /// <summary>
        /// Flat index of each category header in mFlattenedSource, in category order.
        /// </summary>
        private List<int> mCategoryPositionsHolder;
        /// <summary>
        /// Categories and their items in display order; an index here equals the adapter position.
        /// </summary>
        private List<object> mFlattenedSource;
        private AllAppSettingItem mAllNotificationItem;
        private bool mTouchIdSupported;
        private List<AppSettingCategory> mCategoryItems = new List<AppSettingCategory>();
        /// <summary>
        /// Top padding taken from the first switch title ever bound; 0 means it has not been
        /// captured yet.
        /// </summary>
        private int mSwitchTitlePadding = 0;

        public AppSettingsAdapter(Context context)
        {
            mLayoutInflater = LayoutInflater.From(context);
            mFooterView = CreateFooterView(context);
        }

        public List<AppSettingCategory> CategoryItems 
        {
            get => mCategoryItems;

            set
            {
                mCategoryItems = value;

                // Both caches are rebuilt before the refresh so that ItemCount and GetItemViewType
                // read the new data; a null value yields empty caches and zero rows.
                UpdateCategoryPositions();
                UpdateFlattenedSourceHolder();

                // An exception from the refresh is logged and not rethrown; the caches stay
                // updated.
                try
                {
                    NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    LogTrace.TaggedTrace(nameof(AppSettingsAdapter), "NotifyDataSetChanged exception", ex);
                }
            }
        }

        public AllAppSettingItem AllNotificationItem
        {
            get { return mAllNotificationItem; }
            set
            {
                mAllNotificationItem = value;
                // Only position 0 is rebound, which is the first category header when any
                // categories exist.
                NotifyItemChanged(0);
            }
        }

        /// <summary>
        /// Each header index is the running count of rows before it. For categories with 2, 0 and 3
        /// items the indexes are 0, 3 and 4, for 8 rows in all. Null Items counts as 0, which
        /// matches the flat list skipping null Items.
        /// </summary>
        private void UpdateCategoryPositions()
        {
            var categoryPositions = new List<int>();

            if (mCategoryItems != null)
            {
                var totalCategoriesCountBeforeCurrent = 0;
                foreach (var category in mCategoryItems)
                {
                    categoryPositions.Add(totalCategoriesCountBeforeCurrent);
                    totalCategoriesCountBeforeCurrent += 1 + (category.Items?.Count ?? 0);
                }
            }

            mCategoryPositionsHolder = categoryPositions;

        }

        private void UpdateFlattenedSourceHolder()
        {
            var flattenedSource = new List<object>();

            if (mCategoryItems != null)
            {
                foreach (var category in mCategoryItems)
                {
                    flattenedSource.Add(category);
                    if (category.Items != null)
                        flattenedSource.AddRange(category.Items);
                }
            }

            mFlattenedSource = flattenedSource;
        }

        public override int GetItemViewType(int position)
        {
            var isCategory = IsCategory(position);
            if (isCategory)
            {
                // category
                return SettingItemViewTypes.Category;
            }

            // Category headers were handled above, so this position holds an item; unknown item
            // types fall back to the switch row.
            var item = GetItemFromFlattedSource<AppSettingItem>(position);

            switch (item.AppSettingItemType)
            {
                case AppSettingItemType.Switch:
                    return SettingItemViewTypes.SimpleItem;
                case AppSettingItemType.CheckBox:
                    return SettingItemViewTypes.CheckboxItem;
                case AppSettingItemType.CheckMark:
                    return SettingItemViewTypes.CheckmarkItem;
                default:
                    return SettingItemViewTypes.SimpleItem;
            }
        }

        private bool IsCategory(int position)
        {
            // The header index list is only built by the CategoryItems setter, so that setter has
            // to run before positions are queried.
            return mCategoryPositionsHolder.Contains(position);
        }

        /// <summary>
        /// Zero until CategoryItems has been set.
        /// </summary>
        public override int ItemCount => mFlattenedSource == null ? 0 : mFlattenedSource.Count;
        

        /// <summary>
        /// Writes the same field as AllNotificationItem but does not rebind row 0.
        /// </summary>
        public AllAppSettingItem MAllNotificationItem
        {
            get
            {
                return mAllNotificationItem;
            }
            set
            {
                mAllNotificationItem = value;
            }
        }

        /// <summary>
        /// Each inflated row is given OnSimpleItemClicked so that toggles come back keyed by
        /// adapter position. The footer type reuses the one shared mFooterView, and an unknown type
        /// returns null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            switch (viewType)
            {
                case SettingItemViewTypes.Category:
                    itemView = mLayoutInflater.Inflate(Resource.Layout.adapter_app_setting_category_item, parent, false);
                    return new AppSettingCategoryViewHolder(itemView);
                case SettingItemViewTypes.SimpleItem:
                    itemView = mLayoutInflater.Inflate(Resource.Layout.adapter_app_setting_simple_item, parent, false);
                    return new AppSettingItemViewHolder(itemView, OnSimpleItemClicked);
                case SettingItemViewTypes.CheckboxItem:
                    itemView = mLayoutInflater.Inflate(Resource.Layout.adapter_app_setting_checkbox_item, parent, false);
                    return new AppSettingCheckboxItemViewHolder(itemView, OnSimpleItemClicked);
                case SettingItemViewTypes.Footer:
                    return new AppSettingFooterViewHolder(mFooterView);
                case SettingItemViewTypes.CheckmarkItem:
                    itemView = mLayoutInflater.Inflate(Resource.Layout.adapter_app_setting_checkmark_item, parent, false);
                    return new AppSettingCheckmarkItemViewHolder(itemView, OnSimpleItemClicked);
                default:
                    return null;
            }
        }

        /// <summary>
        /// GetDimensionPixelSize already converts to pixels, so the text size is set in Px to avoid
        /// scaling twice. The view gets margin_normal padding on every side, dark gray text, full
        /// width and centred text.
        /// </summary>
        private AppCompatTextView CreateFooterView(Context context)
        {
            var footerView = new AppCompatTextView(context);
            var padding = context.Resources.GetDimensionPixelSize(Resource.Dimension.margin_normal);
            footerView.SetPadding(padding, padding, padding, padding);
            var textSize = context.Resources.GetDimensionPixelSize(Resource.Dimension.font_size_small);
            footerView.SetTextSize(ComplexUnitType.Px, textSize);
            footerView.SetTextColorResource(context, Resource.Color.dark_gray);
            footerView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            footerView.Gravity = GravityFlags.Center;
            return footerView;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The view type is recomputed from the position to choose the cast and the model type;
            // footer and unknown types bind nothing here.
            int viewType = GetItemViewType(position);
            switch (viewType)
            {
                case SettingItemViewTypes.Category:
                    var categoryItem = GetItemFromFlattedSource<AppSettingCategory>(position);
                    BindCategoryItem(holder, categoryItem, position);
                    break;
                case SettingItemViewTypes.SimpleItem:
                    var simpleItem = GetItemFromFlattedSource<AppSettingItem>(position);
                    BindSimpleItem(holder, simpleItem, position);
                    break;
                case SettingItemViewTypes.CheckboxItem:
                    var checkboxItem = GetItemFromFlattedSource<AppSettingItem>(position);
                    BindCheckboxItem(holder, checkboxItem, position);
                    break;
                case SettingItemViewTypes.CheckmarkItem:
                    var checkmarkItem = GetItemFromFlattedSource<AppSettingItem>(position);
                    BindCheckmarkItem(holder, checkmarkItem, position);
                    break;
            }
        }

        public string FooterText
        {
            get { return mFooterView.Text; }
            set
            {
                mFooterView.Text = value;
                // Changing the footer text rebinds every row.
                NotifyDataSetChanged();
            }
        }

        public bool TouchIdSupported
        {
            get
            {
                return mTouchIdSupported;
            }
            set
            {
                mTouchIdSupported = value;
                // The footer is hidden when touch id is supported and shown otherwise; no refresh
                // is triggered.
                mFooterView.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        protected virtual void BindCategoryItem(RecyclerView.ViewHolder holder, AppSettingCategory categoryItem, int position)
        {
            // The `as` cast matches the holder class that OnCreateViewHolder creates for the same
            // view type.
            var viewHolder = holder as AppSettingCategoryViewHolder;

            viewHolder.TitleTextView.Text = categoryItem.Name;
            viewHolder.InfoTextView.Visibility = categoryItem.ShowInfo ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.InfoTextView.Text = categoryItem.InfoParam;
        }

        protected virtual void BindSimpleItem(RecyclerView.ViewHolder holder, AppSettingItem simpleItem, int position)
        {
            var viewHolder = holder as AppSettingItemViewHolder;
            
            var title = viewHolder.TitleTextView;
            // The value is captured before any padding is changed, so it is the layout's own
            // value. Reusing it keeps a recycled holder from being halved again. With 16, a First
            // item gets 8 on top and the others get 16.
            if (mSwitchTitlePadding == 0)
                mSwitchTitlePadding = title.PaddingTop;
            
            if (simpleItem.First)
                viewHolder.TitleTextView.SetPadding(title.PaddingLeft, mSwitchTitlePadding / 2, title.PaddingRight, title.PaddingBottom);
            else
                viewHolder.TitleTextView.SetPadding(title.PaddingLeft, mSwitchTitlePadding, title.PaddingRight, title.PaddingBottom);

            title.Text = simpleItem.Name;
            viewHolder.InfoTextView.Text = simpleItem.InfoParam;
            viewHolder.Switch.Enabled = simpleItem.ItemEnabled;
            viewHolder.Switch.Checked = simpleItem.ItemOn;
            // The holder removes its handler before adding it, so rebinding a recycled row leaves
            // exactly one subscription.
            viewHolder.AddCheckedChangeListener();
        }

        protected virtual void BindCheckboxItem(RecyclerView.ViewHolder holder, AppSettingItem simpleItem, int position)
        {
            var viewHolder = holder as AppSettingCheckboxItemViewHolder;


            viewHolder.TitleTextView.Text = simpleItem.Name;
            viewHolder.InfoTextView.Text = simpleItem.InfoParam;
            viewHolder.Checkbox.Enabled = simpleItem.ItemEnabled;
            viewHolder.Checkbox.Checked = simpleItem.ItemOn;
            // Invisible keeps the info line's space, unlike the category info, which uses Gone.
            viewHolder.InfoTextView.Visibility = simpleItem.ShowInfo ? ViewStates.Visible : ViewStates.Invisible;
            viewHolder.AddCheckedChangeListener();
        }

        protected virtual void BindCheckmarkItem(RecyclerView.ViewHolder holder, AppSettingItem simpleItem, int position)
        {
            var viewHolder = holder as AppSettingCheckmarkItemViewHolder;

            viewHolder.TitleTextView.Text = simpleItem.Name;
            viewHolder.Checkmark.Enabled = simpleItem.ItemEnabled;
            // The on state is shown only through the checkmark's visibility, which the holder
            // flips on tap.
            viewHolder.Checkmark.Visibility = simpleItem.ItemOn ? ViewStates.Visible : ViewStates.Invisible;
            viewHolder.AddCheckedChangeListener();
        }

        /// <summary>
        /// Returns default (null) when the list is missing or the position is outside 0..Count-1.
        /// The constraint means AppSettingCategory is an AppSettingItem, so the same lookup serves
        /// headers. The cast throws if the element is not a T.
        /// </summary>
        T GetItemFromFlattedSource<T>(int position) where T : AppSettingItem
        {
            if (mFlattenedSource is null || mFlattenedSource.Count < position + 1 || position < 0)
            {
                return default;
            }

            return (T)mFlattenedSource[position];
        }


        public event EventHandler<AppSettingClickedEventArgs> SimpleItemClicked;
        /// <summary>
        /// Runs only when there is a subscriber. The new state is written into the model before the
        /// event, so the data matches the control. A position that resolves to no item is ignored.
        /// </summary>
        void OnSimpleItemClicked(int position, bool on)
        {
            if (SimpleItemClicked != null)
            {
                var selectedItem = GetItemFromFlattedSource<AppSettingItem>(position);
                if (selectedItem != null)
                {
                    selectedItem.ItemOn = on;
                    SimpleItemClicked(this, new AppSettingClickedEventArgs(position, selectedItem));
                }

            }
        }

    }
}
