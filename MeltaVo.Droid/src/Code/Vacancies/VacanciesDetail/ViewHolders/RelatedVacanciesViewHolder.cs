/*
 * Binds one related-vacancy card: a title capped at two lines, a small favourite toggle and a
 * column of metadata rows built in code. Setting MetadataItems clears and rebuilds those rows.
 * Taps on the card and on the toggle are routed to the two actions supplied by the adapter,
 * passing the VacancyItem taken from DataContext. Click handlers are attached in the constructor
 * and removed in Dispose. A delayed binding replaces the card's initial transparent background
 * with white once a data context arrives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDetail.ViewHolders
{
    public class RelatedVacanciesViewHolder : MvxRecyclerViewHolder
    {
        #region Views

        private readonly View _view;
        private readonly IntenseCard _card;
        private readonly ImageToggleButtonSmall _favouriteButtonTitle;
        private readonly TitleSTextField _titleTextField;
        /// <summary>
        /// Adapter callbacks; they run only when DataContext is a VacancyItem.
        /// </summary>
        private readonly Action<VacancyItem> _itemClicked;
        private readonly Action<VacancyItem> _onRelatedVacancySaved;
        private readonly Container _containerMetadataItems;

        #endregion

        #region MetadataItems

        private List<VacancyMetadataItem> _metadataItems;

        public List<VacancyMetadataItem> MetadataItems
        {
            get { return _metadataItems; }
            set
            {
                _metadataItems = value;
                UpdateHeaderContentContainer();
            }
        }


        private void UpdateHeaderContentContainer()
        {
            // Returns without change when either is null, so assigning null leaves the previous
            // rows in place.
            if (MetadataItems == null || _containerMetadataItems == null)
            {
                return;
            }

            // Existing rows are removed so that a recycled holder does not pile up rows from
            // earlier items.
            if (_containerMetadataItems.ChildCount > 0)
            {
                _containerMetadataItems.RemoveAllViews();
            }

            // One colour object is built per rebuild and shared by every row for both text and
            // icon tint.
            var opcoOverrideColor = new OpcoOverrideColor(SolneriaColors.UISecondaryTint60,
                RalrenorColors.UIGrey60, PrinoraColors.Grey50);


            foreach (VacancyMetadataItem vacancyMetadataItem in MetadataItems)
            {
                // A new ListItem is created for every entry; for example, three metadata entries
                // produce three rows in list order.
                ListItem listItem = new ListItem(_view.Context);

                listItem.Text = vacancyMetadataItem.Description;
                listItem.LeftImageResource = vacancyMetadataItem.Icon;
                listItem.TextField.TextTintColor = opcoOverrideColor;
                listItem.LeftImageTintColor = opcoOverrideColor;

                _containerMetadataItems.AddView(listItem);
            }
        }

        #endregion

        #region Constructors

        public RelatedVacanciesViewHolder(View view, IMvxAndroidBindingContext context,
            Action<VacancyItem> onItemClicked, Action<VacancyItem> onRelatedVacancySaved) : base(view, context)
        {
            _view = view;
            _card = view.FindViewById<IntenseCard>(Resource.Id.vacanciesDetailRelatedVacanciesItemCardView_intenseCard);
            _favouriteButtonTitle = view.FindViewById<ImageToggleButtonSmall>(Resource.Id
                .vacanciesDetailRelatedVacanciesItemCardView_checkBoxToggleButton);
            _titleTextField =
                view.FindViewById<TitleSTextField>(Resource.Id
                    .vacanciesDetailRelatedVacanciesItemCardView_titleSTextField);
            _containerMetadataItems =
                view.FindViewById<Container>(Resource.Id.vacanciesDetailRelatedVacanciesItemCardView_containerMetadata);

            SetStyling();

            _itemClicked = onItemClicked;
            _onRelatedVacancySaved = onRelatedVacancySaved;

            // Removing before adding keeps each handler subscribed at most once on these views.
            _favouriteButtonTitle.Click -= OnSavedChanged;
            _favouriteButtonTitle.Click += OnSavedChanged;

            _card.Clickable = true;
            _card.Click -= OnViewClicked;
            _card.Click += OnViewClicked;

            this.DelayBind(() =>
            {
                // Runs once a data context is set, replacing the transparent background given in
                // SetStyling.
                _card.BackgroundColor = new OpcoOverrideColor(SolneriaColors.UIWhite,
                    RalrenorColors.UIWhite, PrinoraColors.UIWhite);
            });
        }

        /// <summary>
        /// Unsubscribes both click handlers so the card and toggle no longer call back into this
        /// holder.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_card != null)
                {
                    _card.Click -= OnViewClicked;
                }

                if (_favouriteButtonTitle != null)
                {
                    _favouriteButtonTitle.Click -= OnSavedChanged;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        private void SetStyling()
        {
            SetStylingFavouriteButtons(_favouriteButtonTitle);
            _titleTextField.MaxLines = 2;
            // Stays transparent until the delayed binding in the constructor sets white.
            _card.BackgroundColor = Color.Transparent;
        }


        private void SetStylingFavouriteButtons(ImageToggleButtonSmall button)
        {
            button.ImageResourceCheckedIdle = "favourite_normal_small_active";
            button.ImageResourceUncheckedIdle = "favourite_normal_small_idle";
            button.Width = 30;
            button.Height = 30;
            // Reassigning the same LayoutParameters object makes Android request a new layout
            // after the size changes above.
            button.LayoutParameters = button.LayoutParameters;
            button.PaddingImage = 2.5f;
        }

        private void OnViewClicked(object sender, EventArgs e)
        {
            // Taps are ignored while no VacancyItem is bound.
            if (DataContext is VacancyItem vacancyItem)
            {
                _itemClicked(vacancyItem);
            }
        }

        private void OnSavedChanged(object sender, EventArgs e)
        {
            if (DataContext is VacancyItem vacancyItem && sender is BaseImageToggleButton checkBoxToggleButton)
            {
                // The toggle's checked state is written onto the item before the save callback
                // runs, so the adapter's command and action both see the new Saved value.
                vacancyItem.Saved = checkBoxToggleButton.IsChecked;
                _onRelatedVacancySaved(vacancyItem);
            }
        }

        #endregion
    }
}
