/*
 * Binds one row of the vacancy results list on Android. The constructor finds the child views,
 * styles them and wires the favourite toggle. Each time MetadataItems is set, the metadata
 * container is rebuilt with one ListItem per item, tinted with the colour given at construction. A
 * favourite click hands the bound VacancyItem to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using MeltaVo.Core.Code.Vacancies.Common;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesResult
{
    public class VacanciesResultViewHolder : ListViewViewHolder
    {
        /// <summary>
        /// Kept so metadata rows can be created with this row's Context.
        /// </summary>
        readonly View _view;

        readonly Container _vacancy_overview_wrapper;
        readonly DefaultDivider _divider;
        readonly Container _vacancyImageViewTitleContainer;
        readonly ImageView _companyLogoImageView;
        readonly ImageToggleButtonSmall _favouriteButtonTitle;
        readonly TitleSTextField _descriptionTextField;
        /// <summary>
        /// Called with the bound vacancy when the favourite button is clicked.
        /// </summary>
        readonly Action<VacancyItem> _onVacancySaved;
        readonly Container _containerMetadataItems;
        /// <summary>
        /// Used for both the text and the icon tint of every metadata row.
        /// </summary>
        private readonly Color _metaDataColor;

        List<VacancyMetadataItem> _metadataItems;

        public List<VacancyMetadataItem> MetadataItems
        {
            get
            {
                return _metadataItems;
            }

            // Setting the list triggers a rebuild right away, so assigning the same list again
            // still recreates its rows.
            set
            {
                _metadataItems = value;
                UpdateHeaderContentContainer();
            }
        }

        void UpdateHeaderContentContainer()
        {
            // A null list or a missing container returns early and leaves any earlier rows in
            // place.
            if (MetadataItems == null || _containerMetadataItems == null)
            {
                return;
            }

            // The holder can be bound again, and without this clear each set would add new rows
            // after the old ones.
            if (_containerMetadataItems.ChildCount > 0) { _containerMetadataItems.RemoveAllViews(); }
                
            foreach (VacancyMetadataItem metadataItem in MetadataItems)
            {
                ListItem listItem = new(_view.Context) { Text = metadataItem.Description, TextColor = this._metaDataColor, LeftImageResource = metadataItem.Icon, LeftImageTintColor = this._metaDataColor };
                _containerMetadataItems.AddView(listItem);
            }
        }

        /// <summary>
        /// All views must be looked up before SetStyling runs, because it reads them. A null colour
        /// becomes Color.Empty.
        /// </summary>
        public VacanciesResultViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context, Action<VacancyItem> onVacancySaved, Color? metadataItemColor = null) : base(view, bindingContext)
        {
            _view = view;
            _onVacancySaved = onVacancySaved;
            _metaDataColor = metadataItemColor ?? System.Drawing.Color.Empty;

            _divider = view.FindViewById<DefaultDivider>(Resource.Id.divider);
            _vacancy_overview_wrapper = view.FindViewById<Container>(Resource.Id.vacancy_overview_wrapper);
            _favouriteButtonTitle = view.FindViewById<ImageToggleButtonSmall>(Resource.Id.favouriteButtonTitle);
            _descriptionTextField = view.FindViewById<TitleSTextField>(Resource.Id.descriptionTextField);
            _containerMetadataItems = view.FindViewById<Container>(Resource.Id.containerMetadata);

            _vacancyImageViewTitleContainer = view.FindViewById<Container>(Resource.Id.vacancyImageViewTitle);
            _companyLogoImageView = view.FindViewById<ImageView>(Resource.Id.companyLogoImageView);

            // Clicking the favourite button runs OnSavedChanged.
            _favouriteButtonTitle.ClickCommand = MvxUtils.CreateAsyncCommand(OnSavedChanged);

            SetStyling();
        }

        void SetStyling()
        {
            SetStylingFavouriteButtons(_favouriteButtonTitle);
            _descriptionTextField.MaxLines = 2;
            _descriptionTextField.TextTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey80);
            _vacancy_overview_wrapper.BackgroundColor = Color.Transparent;
            // The logo is checked only here, in the constructor: a set image gives a spacing of
            // 30, none gives 0, and later logo changes do not update it.
            _vacancyImageViewTitleContainer.Spacing = _companyLogoImageView.ImageResource != null ? 30 : 0;
            if (_divider.LayoutParameters is ViewGroup.MarginLayoutParams marginLayoutParams)
            {
                // Each operating company gets its own value: 20, 0 or 20.
                int margin = (int)new OpcoOverrideDimension(20, 0, 20);
                // Only the horizontal margins use that value. The top and bottom margins are
                // copied from the divider's own padding.
                marginLayoutParams.SetMargins(margin, _divider.PaddingTop, margin, _divider.PaddingBottom);
            }
        }

        void SetStylingFavouriteButtons(ImageToggleButtonSmall button)
        {
            button.ImageResourceCheckedIdle = "favourite_normal_small_active";
            button.ImageResourceUncheckedIdle = "favourite_normal_small_idle";
            button.Width = 30;
            button.Height = 30;
            button.LayoutParameters = button.LayoutParameters;
            button.PaddingImage = 2.5f;
        }

        /// <summary>
        /// The callback runs only when the DataContext is a VacancyItem; any other context makes
        /// the click do nothing.
        /// </summary>
        void OnSavedChanged()
        {
            if (DataContext is VacancyItem vacancyItem)
            {
                _onVacancySaved.Invoke(vacancyItem);
            }
        }
    }
}
