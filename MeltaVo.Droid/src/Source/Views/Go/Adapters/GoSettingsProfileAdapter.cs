/*
 * Shows GoSettingsData.GoOtherItems as one flat RecyclerView list in which each category header
 * row is followed by its item rows. Setting GoSettingsData rebuilds a flattened list of mixed
 * GoCategoryItem and GoItemInfo objects and then notifies the RecyclerView. ItemCount,
 * GetItemViewType and OnBindViewHolder all read that list. GetItemViewType maps items to type 1
 * and everything else to type 0, and OnCreateViewHolder picks the content or header layout from
 * that number, with one GoSettingsProfileViewHolder class serving both.
 */
using System.Collections.Generic;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Droid.Source.Views.Go.ViewHolders;

namespace MeltaVo.Droid.Source.Views.Go.Adapters
{
    public class GoSettingsProfileAdapter : RecyclerView.Adapter
    {
        private LayoutInflater mInflater;
        /// <summary>
        /// Holds headers and items interleaved in display order. It stays null until GoSettingsData
        /// is first set, which makes ItemCount zero.
        /// </summary>
        private List<object> mFlattenedSource;
        private GoSettingsData mGoSettingsData;

        public GoSettingsProfileAdapter(Android.Content.Context context)
        {
            mInflater = LayoutInflater.From(context);
        }

        public override int ItemCount => mFlattenedSource?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var profileHolder = holder as GoSettingsProfileViewHolder;
            var sourceElement = mFlattenedSource[position];
            // The check compares exact runtime types. Item rows set only DescriptionTextView and
            // header rows set only CategoryTextView, matching the two layouts chosen in
            // OnCreateViewHolder.
            if (sourceElement.GetType() == typeof(GoItemInfo))
            {
                profileHolder.DescriptionTextView.Text = (sourceElement as GoItemInfo)?.Description;
            }
            else
            {
                profileHolder.CategoryTextView.Text = (sourceElement as GoCategoryItem)?.CategoryName;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // GetItemViewType returns type 0 for anything that is not a GoItemInfo, that is, a
            // category header.
            if (viewType == 0)
            {
                View itemView = mInflater.Inflate(Resource.Layout.view_item_go_settings_single_item_other_header, parent, false);
                GoSettingsProfileViewHolder vh = new GoSettingsProfileViewHolder(itemView);
                return vh;
            }
            else
            {
                View itemView = mInflater.Inflate(Resource.Layout.view_item_go_settings_single_item_other_content, parent, false);
                GoSettingsProfileViewHolder vh = new GoSettingsProfileViewHolder(itemView);
                return vh;
            }
        }

        public override int GetItemViewType(int position)
        {
            var sourceElement = mFlattenedSource[position];
            if(sourceElement.GetType() == typeof(GoItemInfo))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public GoSettingsData GoSettingsData
        {
            get => mGoSettingsData;
            set
            {
                mGoSettingsData = value;
                UpdateFlattenedSourceHolder();
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Example: category A with items a1 and a2, and category B with item b1, give A, a1, a2,
        /// B, b1. That is five rows, with headers at positions 0 and 3.
        /// </summary>
        private void UpdateFlattenedSourceHolder()
        {
            var flatList = new List<object>();
            // A null GoOtherItems leaves an empty list rather than null. GoSettingsData itself is
            // dereferenced here, and each category's GoItems is passed to AddRange.
            if(GoSettingsData.GoOtherItems!=null)
            {
                foreach (var goCategoryItem in GoSettingsData.GoOtherItems)
                {
                    flatList.Add(goCategoryItem);
                    flatList.AddRange(goCategoryItem.GoItems);
                }
            }
            mFlattenedSource = flatList;
        }

    }
}
