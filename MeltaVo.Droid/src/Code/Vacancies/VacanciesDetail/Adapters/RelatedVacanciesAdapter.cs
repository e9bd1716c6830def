/*
 * Supplies vacancy items to a carousel of related vacancies, inflating one card layout per item
 * and passing card taps and save toggles outward. Each view holder is built with this adapter's
 * OnItemClicked and OnRelatedVacancySaved. Those run the bound MvvmCross command, if one is set,
 * and then the plain Action field, if one is set. On bind, each card is resized to the display
 * width less a fixed margin and given padding that depends on its position. The first card has no
 * left padding and the last card has extra room on the right.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui.Devices;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Carousels;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Droid.Code.Vacancies.VacanciesDetail.ViewHolders;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail.Adapters
{
    public class RelatedVacanciesAdapter : CarouselAdapter
    {
        public IMvxAsyncCommand<VacancyItem> ItemClickCommand { get; set; }
        public IMvxAsyncCommand<VacancyItem> RelatedVacancySavedCommand { get; set; }

        #region Fields

        private Carousel _carousel;

        #endregion

        #region Constructors

        public RelatedVacanciesAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        #endregion

        #region Overrides

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);

            // _carousel stays null when the RecyclerView is not a Carousel; it is only passed
            // through to UpdateItemSize, which does not read it.
            _carousel = recyclerView as Carousel;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            MvxAndroidBindingContext context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            View view = context.BindingInflate(Resource.Layout.daldarenwynnBusinessRelatedVacanciesCarouselItem, parent, false);
            return new RelatedVacanciesViewHolder(view, context, OnItemClicked, OnRelatedVacancySaved)
            {
                Id = Resource.Layout.daldarenwynnBusinessRelatedVacanciesCarouselItem
            };
        }

        protected static void UpdateItemSize(View itemView, Carousel carousel)
        {
            // MainDisplayInfo.Width is in physical pixels, so the 50dp margin below is converted
            // to pixels before subtracting.
            var screeSizeInPx = DeviceDisplay.MainDisplayInfo.Width;

            // Card width is the display width minus 50dp in pixels; for example, if 50dp comes to
            // 150px on a 1080px-wide display, each card is 930px wide.
            var increase = screeSizeInPx - DimensionUtils.PxFromDp(itemView.Context, 50);

            // Layout params are replaced only when the width differs, which avoids a fresh layout
            // request on every rebind; the existing height is kept.
            if (itemView.LayoutParameters.Width != increase)
            {
                itemView.LayoutParameters = new ViewGroup.LayoutParams((int) increase, itemView.LayoutParameters.Height);
            }
        }

        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Positions outside the current item count are skipped entirely, including the base
            // bind.
            if (position >= ItemCount)
            {
                return;
            }

            base.OnBindViewHolder(holder, position);

            if (GetItem(position) is VacancyItem vacancyItem &&
                holder is RelatedVacanciesViewHolder relatedVacancyViewHolder)
            {
                UpdateItemSize(relatedVacancyViewHolder.ItemView, _carousel);
                // Assigning MetadataItems makes the holder clear and rebuild its metadata rows
                // immediately.
                relatedVacancyViewHolder.MetadataItems = vacancyItem.MetadataItems;
            }


            if (holder.ItemView != null)
            {
                // With a single item, position 0 is both first and last, so it gets 0 left and 20
                // right.
                bool isFirst = position == 0;
                bool isLast = position == ItemCount - 1;

                // Padding values are raw pixels: the first card has 0 on the left, the last card
                // has 20 on the right, and all other sides get 5.
                int paddingLeft = isFirst ? 0 : 5;
                int paddingRight = isLast ? 20 : 5;

                holder.ItemView.SetPadding(paddingLeft, holder.ItemView.PaddingTop,
                    paddingRight, holder.ItemView.PaddingBottom);
            }
        }

        #endregion

        #region Callbacks

        public void OnItemClicked(VacancyItem item)
        {
            // ExecuteAsync is not awaited, so the Action below runs without waiting for the
            // command to complete.
            ItemClickCommand?.ExecuteAsync(item);
            ItemClicked?.Invoke(item);
        }

        public void OnRelatedVacancySaved(VacancyItem item)
        {
            // The holder has already written the toggle state into item.Saved before this runs.
            RelatedVacancySavedCommand?.ExecuteAsync(item);
            SavedClicked?.Invoke(item);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Public Action fields for listeners that do not use commands; each is invoked after the
        /// matching command has been started.
        /// </summary>
        public Action<VacancyItem> ItemClicked;
        public Action<VacancyItem> SavedClicked;

        #endregion
    }
}
