/*
 * Shows a portrait terms screen with a header and a vertical list of rows built from the view
 * model's SettingsItems. OnCreate finds the header and wires its left button to the view model's
 * BackCommand. It then fills the list wrapper, giving each row its item's texts, enabled flag and
 * navigate command, plus a white-tinted right arrow.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.ViewModels.Disclaimer;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Views;
using Android.Webkit;
using AndroidX.Core.Content;

namespace MeltaVo.Droid.Source.Fragments.AboutApp
{
    [Activity(Label = "Terms",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustResize)]
    public class TermsView : MeltaVo.Droid.Source.Views.BaseView<DisclaimerViewModel>
    {
        AutoSizingHeaderWidgetView HeaderWidgetView;
        /// <summary>
        /// Constants for loading HTML text as UTF-8.
        /// </summary>
        private const string DefaultEncodingName = "UTF-8";
        private const string DefaultMimeType = "text/html; charset=UTF-8";
        LinearLayout listItemWrapper = null;

        public TermsView()
            : base(Resource.Layout.TermsLayout)
        {

        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            // No content view is set in this class, so the lookups below depend on the base call
            // having set it from the layout passed to the constructor.
            base.OnCreate(bundle);


            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.termsHeaderWidgetView);
            HeaderWidgetView.TitleViewGravity = GravityFlags.Center;
            // Going back is handed to the view model's BackCommand, which this handler awaits.
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) =>
            {
                await ViewModel?.BackCommand?.ExecuteAsync();
            };

            // CreateSettingsItems adds every row to this wrapper, so it must be found before that
            // call.
            listItemWrapper = FindViewById<LinearLayout>(Resource.Id.termsListItemWrapper);

            // Rows are built once from SettingsItems when the screen is created and are not
            // refreshed afterwards.
            CreateSettingsItems();
        }

        private void CreateSettingsItems()
        {
            // Resolved once outside the loop and used to tint each row's arrow.
            Android.Graphics.Color color = new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.white));
            // An empty SettingsItems leaves the wrapper without rows.
            foreach (var item in ViewModel.SettingsItems)
            {
                var listItem = new ListItemWidgetView(this)
                {
                    Orientation = Android.Widget.Orientation.Vertical,
                    Type = ListItemWidget.ListItemType.Icon,
                    TitleText = item.TitleText,
                    SubTitleText = item.SubTitleText,
                    Enabled = item.ItemEnabled,
                    NavigateAction = item.NavigateCommand,
                    RightIconDrawable = ContextCompat.GetDrawable(this, Resource.Drawable.arrow_right)
                };

                // Tinting the drawable tints every copy that shares its state, since it is not
                // mutated first.
                listItem.RightIconDrawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);

                // Rows are appended in SettingsItems order.
                listItemWrapper.AddView(listItem);
            }

        }
    }
}
