/*
 * Shows the account settings screen as a list of rows built from the view model's SettingsItems,
 * with a centred header. The header has a back button on the left and an edit icon as its second
 * right button. The binding set pushes the view model's list into the SettingsItems property, and
 * its setter rebuilds the row views. Header click handlers are attached only while the activity is
 * resumed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Account.AccountSettings;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Account.AccountSettings
{
    [Activity(Label = "Account Settings",
    ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
    WindowSoftInputMode = Android.Views.SoftInput.StateVisible | Android.Views.SoftInput.AdjustResize)]
    public class AccountSettingsView : BaseView<AccountSettingsViewModel>
    {
        LinearLayout listItemWrapper = null;
        AutoSizingHeaderWidgetView _headerWidgetView;
        /// <summary>
        /// Starts as an empty list, so the getter returns a list even before the binding delivers
        /// one.
        /// </summary>
        List<AllAppSettingItem> settingsItems = new List<AllAppSettingItem>();

        public AccountSettingsView()
            : base(Resource.Layout.AccountSettingsLayout)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The wrapper has to be found before the binding set is applied, because applying it
            // runs the setter, and the setter uses the wrapper.
            listItemWrapper = FindViewById<LinearLayout>(Resource.Id.listItemWrapper);
            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.accountSettingsHeaderWidgetView);
            _headerWidgetView.TitleViewGravity = GravityFlags.Center;
            // Sets up the edit icon before any binding runs, so the header is complete on first
            // layout.
            SetRightHeaderIcon();
			
			var bindingSet = this.CreateBindingSet<AccountSettingsView, AccountSettingsViewModel>();
            // A one-way binding from the view model's SettingsItems to this view's property of the
            // same name; each new value reaches the setter below.
            bindingSet.Bind(this).For(x => x.SettingsItems).To(vm => vm.SettingsItems);
            bindingSet.Apply();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are added on each resume and removed on each pause, so taps are handled
            // only while the activity is in the foreground and never count twice.
            _headerWidgetView.OnLeftButtonClicked += OnHeaderLeftButtonClicked;
            _headerWidgetView.OnSecondRightButtonClicked += OnSecondRightButtonClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _headerWidgetView.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            _headerWidgetView.OnSecondRightButtonClicked -= OnSecondRightButtonClicked;
        }

        private void SetRightHeaderIcon()
        {
            // Converts 16 dp to pixels for the current screen density; at density 2.0 that gives
            // 32 px, and the cast drops any fraction.
            var maximumsize = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, this.Resources.DisplayMetrics);
            // The tint comes from the theme's primary text colour attribute, so the icon matches
            // the current theme.
            var color = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.LANVEVEXTextColor_Primary);
            _headerWidgetView.MaximumIconSize = maximumsize;
            _headerWidgetView.IconTint = color;
            var drawableRight = ContextCompat.GetDrawable(this, Resource.Drawable.edit_icon);
            // The right icon view's Id is set to the drawable's resource id.
            _headerWidgetView.mIconViewRight.Id = Resource.Drawable.edit_icon;
            _headerWidgetView.IconSecondRight = drawableRight;
        }

        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        private void OnSecondRightButtonClicked(object sender, System.EventArgs e)
        {
            // The null-conditional calls do nothing when either the view model or the command is
            // null.
            ViewModel?.EditProfileCommand?.Execute();
        }

        public List<AllAppSettingItem> SettingsItems
        {
            get { return settingsItems; }
            // Each set clears the wrapper and rebuilds the rows; a null value throws in the loop.
            set
            {
                settingsItems = value;
                listItemWrapper.RemoveAllViews();
                foreach (var item in value)
                {
                    // Each row has a subtitle as well as a title, and its navigation comes from
                    // the item's own command.
                    var listItem = new ListItemWidgetView(this);
                    listItem.Orientation = Orientation.Vertical;
                    listItem.Type = ListItemWidget.ListItemType.Normal;
                    listItem.TitleText = item.TitleText;
                    listItem.SubTitleText = item.SubTitleText;
                    listItem.Enabled = item.ItemEnabled;
                    listItem.NavigateAction = item.NavigateCommand;
                    listItem.Id = Resource.Id.listitemwidget;
                    listItemWrapper.AddView(listItem);
                }
            }
        }
    }
}
