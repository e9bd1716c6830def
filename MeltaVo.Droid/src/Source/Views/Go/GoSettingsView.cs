/*
 * A portrait settings screen shows location items and profile items from the same view-model data,
 * each in a RecyclerView whose layout manager refuses vertical scrolling. OnCreate finds the
 * views, sets up the header's second right icon, builds both adapters and binds each adapter's
 * GoSettingsData to the view model's GoSettingsData. Header button handlers are attached in
 * OnResume and removed in OnPause, so they only fire while the screen is in the foreground. The
 * view-model PropertyChanged handler lives from OnCreate to OnDestroy and swaps the status image
 * between the pause and play drawables.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Go.Adapters;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Go
{
    [Activity(Label = "Go Settings",
            ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
            WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class GoSettingsView : BaseView<GoSettingsViewModel>
    {
        private AutoSizingHeaderWidgetView _headerWidgetView;
        private GoSettingsLocationsAdapter _locationsAdapter;
        private GoSettingsProfileAdapter _profileAdapter;
        private RecyclerView _locationsRecyclerView, _otherInfoRecyclerView;
        /// <summary>
        /// Header image found by edit_button; it shows the play or pause drawable selected by
        /// ToggleIcon.
        /// </summary>
        private ImageView _activeStatusImageView;

        public GoSettingsView() : base(Resource.Layout.activity_go_settings) {}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.gettingStartedHeader);
            _locationsRecyclerView = FindViewById<RecyclerView>(Resource.Id.go_location_items_recycler);
            _otherInfoRecyclerView = FindViewById<RecyclerView>(Resource.Id.go_other_items_recycler);
            _activeStatusImageView = FindViewById<ImageView>(Resource.Id.edit_button);

            SetRightHeaderIcon();

            _locationsAdapter = new GoSettingsLocationsAdapter(this);
            _locationsRecyclerView.SetLayoutManager(new NonScrollableLinearLayoutManager(this));
            _locationsRecyclerView.SetAdapter(_locationsAdapter);

            _profileAdapter = new GoSettingsProfileAdapter(this);
            _otherInfoRecyclerView.SetLayoutManager(new NonScrollableLinearLayoutManager(this));
            _otherInfoRecyclerView.SetAdapter(_profileAdapter);

            // Both adapters bind to the same view-model property, so one change to GoSettingsData
            // refreshes both lists.
            var set = this.CreateBindingSet<GoSettingsView, GoSettingsViewModel>();
            set.Bind<GoSettingsLocationsAdapter>(_locationsAdapter)
                .For(ad => ad.GoSettingsData)
                .To(vm => vm.GoSettingsData);
            set.Bind<GoSettingsProfileAdapter>(_profileAdapter)
                .For(ad => ad.GoSettingsData)
                .To(vm => vm.GoSettingsData);
            set.Apply();

            // Subscribed once here and removed in OnDestroy before base.OnDestroy, so the view
            // model stops calling into the activity once it is torn down.
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Attached here and detached in OnPause, so each resume adds exactly one subscription;
            // attaching them in OnCreate as well would make every click fire twice.
            _headerWidgetView.OnLeftButtonClicked += OnHeaderLeftButtonClicked;
            _headerWidgetView.OnSecondRightButtonClicked += OnSecondRightButtonClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _headerWidgetView.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            _headerWidgetView.OnSecondRightButtonClicked -= OnSecondRightButtonClicked;
        }

        protected override void OnDestroy()
        {
            ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            base.OnDestroy();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ToggleIcon is handled; a null or empty value, or any name other than ic_pause
            // or ic_play, leaves the current image unchanged.
            if (e.PropertyName.Equals("ToggleIcon"))
            {
                if (!string.IsNullOrEmpty(ViewModel.ToggleIcon))
                {
                    if (ViewModel.ToggleIcon.Equals("ic_pause"))
                    {
                        var drawable = ContextCompat.GetDrawable(this, Resource.Drawable.ic_pause);
                        _activeStatusImageView.SetImageDrawable(drawable);
                    }
                    if (ViewModel.ToggleIcon.Equals("ic_play"))
                    {
                        var drawable = ContextCompat.GetDrawable(this, Resource.Drawable.ic_play);
                        _activeStatusImageView.SetImageDrawable(drawable);
                    }
                }
            }
        }

        /// <summary>
        /// async void because it is an event handler; the back command is awaited here.
        /// </summary>
        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        private void OnSecondRightButtonClicked(object sender, EventArgs e)
        {
            ViewModel?.EditGoCommand?.Execute();
        }

        private void SetRightHeaderIcon()
        {
            // 16 dp converted to pixels for the current screen, for example 32 px at a density of
            // 2.0, used as the largest size for header icons.
            int iconSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, Resources.DisplayMetrics);
            Color color = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.topAppBarColorPrimarryIcon);
            _headerWidgetView.MaximumIconSize = iconSize;
            _headerWidgetView.IconTint = color;
            Drawable drawable = ContextCompat.GetDrawable(this, Resource.Drawable.ic_more_settings);
            _headerWidgetView.mIconViewRight.Id = Resource.Drawable.ic_more_settings;
            _headerWidgetView.IconSecondRight = drawable;
        }

        /// <summary>
        /// Linear layout manager that reports it cannot scroll vertically, so the RecyclerView lays
        /// out its rows without scrolling them itself.
        /// </summary>
        private class NonScrollableLinearLayoutManager : LinearLayoutManager
        {
            public NonScrollableLinearLayoutManager(Context context) : base(context) { }

            public override bool CanScrollVertically()
            {
                return false;
            }
        }
    }
}
