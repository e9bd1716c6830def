/*
 * Presents one job application as a list row with a title, applied-on and no-details lines,
 * generated metadata rows and a view-motivation link. The constructor finds and styles each child
 * view once and attaches click handlers to the row's click area and to the motivation container.
 * Both handlers run the matching async command with the bound DataContext cast to JobApplication.
 * The IsFirstItem and MetadataItems setters act at once: one updates the top padding and the other
 * rebuilds the metadata rows. Dispose detaches the two click handlers.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.Containers;
using MeltaVo.Core.Code.Vacancies.Common;
using System.Collections.Generic;
using ColorSets = MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesMyApplications
{
    public class VacanciesMyApplicationsViewHolder : ListViewViewHolder
    {
        private readonly IMvxAsyncCommand<JobApplication> _itemClickedCommand;
        private readonly IMvxAsyncCommand<JobApplication> _viewMotivationCommand;

        private readonly View _view;
        private readonly TitleSTextField _jobTitle;
        private readonly DefaultDivider _divider;
        private readonly Container _viewMotivationsContainer;
        private readonly BodyMTextField _viewMotivationsTextField;
        private readonly ImageView _viewMotivationsImageView;
        private readonly Container _itemContainer;
        private readonly Container _clickAreaContainer;
        private readonly ListItem _listItemAppliedOn;
        private readonly ListItem _listItemNoDetails;
        private readonly Container _containerMetadataItems;
        private bool _isFirstItem;
        private List<VacancyMetadataItem> _metadataItems;

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set {
                _isFirstItem = value;
                if (_itemContainer != null)
                {
                    // Only the first row gets 20 of top padding, so space appears above the first
                    // row while later rows sit flush.
                    _itemContainer.PaddingTop = value ? 20f : 0f;
                }
            }
        }

        public List<VacancyMetadataItem> MetadataItems
        {
            get { return _metadataItems; }
            set
            {
                _metadataItems = value;
                // Any assignment, even of the same list, rebuilds the metadata rows.
                UpdateHeaderContentContainer();
            }
        }

        /// <summary>
        /// Used for both text and icon on the applied-on row, the no-details row and every
        /// generated metadata row, so all metadata lines share one tint.
        /// </summary>
        private readonly Color _metaDataColor = new OpcoOverrideColor(
            OpcoColors.SolneriaColors.UISecondaryTint60, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.UIWhite);

        public VacanciesMyApplicationsViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context, IMvxAsyncCommand<JobApplication> itemClickedCommand, IMvxAsyncCommand<JobApplication> viewMotivationCommand) : base(view, bindingContext)
        {
            _view = view;
            _containerMetadataItems = view.FindViewById<Container>(Resource.Id.containerMetadataItems);
            _itemClickedCommand = itemClickedCommand;
            _viewMotivationCommand = viewMotivationCommand;

            _jobTitle = view.FindViewById<TitleSTextField>(Resource.Id.jobTitleTextField);
            _jobTitle.MaxLines = 2;
            _jobTitle.TextTintColor = new OpcoOverrideColor(OpcoColors.SolneriaColors.BrandSecondary, OpcoColors.RalrenorColors.UIGrey60, OpcoColors.PrinoraColors.BrandSecondary1);
            _itemContainer = view.FindViewById<Container>(Resource.Id.itemContainerMyApplications);
            _clickAreaContainer = view.FindViewById<Container>(Resource.Id.clickAreaContainerMyApplications);

            _divider = view.FindViewById<DefaultDivider>(Resource.Id.dividerView);

            _viewMotivationsContainer = view.FindViewById<Container>(Resource.Id.viewMotivationsContainer);
            // Attached once per holder here and detached in Dispose.
            _viewMotivationsContainer.Click += OnViewMotivationClicked;

            _viewMotivationsTextField = view.FindViewById<BodyMTextField>(Resource.Id.viewMotivationsTextField);
            _viewMotivationsTextField.TextTintColor = ColorSets.ColorSets.BrandColor;

            _viewMotivationsImageView = view.FindViewById<ImageView>(Resource.Id.viewMotivationsImageView);
            _viewMotivationsImageView.ImageTintColor = ColorSets.ColorSets.SubtleBodyText;
            _viewMotivationsImageView.ImageResource = "arrows_chevron_right";

            _listItemAppliedOn = view.FindViewById<ListItem>(Resource.Id.listItemAppliedOnDate);
            _listItemAppliedOn.LeftImageResource = "basic_calendar";
            _listItemAppliedOn.TextField.TextTintColor = _metaDataColor;
            _listItemAppliedOn.LeftImageTintColor = _metaDataColor;

            _listItemNoDetails = view.FindViewById<ListItem>(Resource.Id.listItemNoDetails);
            _listItemNoDetails.LeftImageResource = "basic_warning";
            _listItemNoDetails.TextField.TextTintColor = _metaDataColor;
            _listItemNoDetails.LeftImageTintColor = _metaDataColor;

            _clickAreaContainer.Click += OnViewClicked;

            // Margins are set only when the divider's layout params support them. Left and right
            // both take the dimension value cast to int, and the top is the divider's own top
            // padding plus 20.
            if (_divider.LayoutParameters is ViewGroup.MarginLayoutParams dividerMarginLayoutParams)
            {
                int ViewRightMargin = (int)new OpcoOverrideDimension(20.0F, 0, 20.0F);
                dividerMarginLayoutParams.SetMargins(ViewRightMargin, (int)(_divider.PaddingTop + 20f),
                    ViewRightMargin, _divider.PaddingBottom);
            }
        }

        public void UpdateItem()
        {
            // A DataContext that is not a JobApplication, null included, returns early and leaves
            // the padding untouched.
            if (!(DataContext is JobApplication vacancy))
            {
                return;
            }

            // Reapplies the same padding rule as the IsFirstItem setter.
            _itemContainer.PaddingTop = IsFirstItem ? 20f : 0f;
        }

        private void UpdateHeaderContentContainer()
        {
            // A null list returns before clearing, so rows built from a previous list stay
            // visible.
            if (MetadataItems == null || _containerMetadataItems == null)
            {
                return;
            }

            if (_containerMetadataItems.ChildCount > 0)
            {
                _containerMetadataItems.RemoveAllViews();
            }
            // Adds one ListItem per metadata entry in list order, with the description as text and
            // the icon as the left image; an empty list leaves the container empty.
            foreach (var metadata in MetadataItems)
            {
                var metaItem = new ListItem(_view.Context)
                {
                    Text = metadata.Description,
                    LeftImageResource = metadata.Icon,
                    LeftImageTintColor = _metaDataColor
                };
                metaItem.TextField.TextTintColor = _metaDataColor;
                _containerMetadataItems.AddView(metaItem);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed only on an explicit dispose, after which the containers no
            // longer hold delegates that point to this holder.
            if (disposing)
            {
                if (_viewMotivationsContainer != null)
                {
                    _viewMotivationsContainer.Click -= OnViewMotivationClicked;
                }

                if (_clickAreaContainer != null)
                {
                    _clickAreaContainer.Click -= OnViewClicked;
                }
            }

            base.Dispose(disposing);
        }

        private async void OnViewMotivationClicked(object sender, EventArgs e)
        {
            // If DataContext is not a JobApplication, the cast yields null and the command still
            // runs with null.
            await _viewMotivationCommand.ExecuteAsync(DataContext as JobApplication);
        }

        private async void OnViewClicked(object sender, EventArgs e)
        {
            // Follows the same pattern as the motivation click: the command receives the
            // DataContext as a JobApplication, or null.
            await _itemClickedCommand.ExecuteAsync(DataContext as JobApplication);
        }
    }
}
