/*
 * Shows the language settings as a list of check-mark rows built by hand from the view model's
 * SettingsItems. The rows are built once in OnCreate and again on each DataChanged event from the
 * view model. The header is centred, its back button runs the back command, and the event handler
 * is removed in OnDestroy.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.LanguageSettings;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using AListener = Android.Content.IDialogInterfaceOnClickListener;

namespace MeltaVo.Droid.Source.Views.Language
{
    [Activity(Label = "Language Settings",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = Android.Views.SoftInput.StateVisible | Android.Views.SoftInput.AdjustResize)]
    public class LanguageSettingsView : BaseView<LanguageSettingsViewModel>
    {
        LinearLayout listItemWrapper = null;
        AutoSizingHeaderWidgetView HeaderWidgetView;

        /// <summary>
        /// The view uses the AppSettingsLayout layout, so the header and wrapper ids looked up
        /// below must exist there.
        /// </summary>
        public LanguageSettingsView()
          : base(Resource.Layout.AppSettingsLayout)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            HeaderWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.languageSettingHeaderwidgetView);
            HeaderWidgetView.TitleViewGravity = GravityFlags.Center;
            HeaderWidgetView.OnLeftButtonClicked += async (sender, e) =>
            {
                await ViewModel?.BackCommand?.ExecuteAsync();
            };

            listItemWrapper = FindViewById<LinearLayout>(Resource.Id.listItemWrapper);

            // No bindings are added to this set; the rows come from CreateListItemsFromModels
            // instead.
            var bindingSet = this.CreateBindingSet<LanguageSettingsView, LanguageSettingsViewModel>();
            bindingSet.Apply();

            // The rows are built before the DataChanged handler is subscribed, so the first build
            // never runs twice.
            CreateListItemsFromModels();
            ViewModel.DataChanged += OnDataChanged;
        }

       

        private void CreateListItemsFromModels()
        {
            // Clearing first means each rebuild replaces the old rows instead of adding to them.
            listItemWrapper.RemoveAllViews();

            foreach (var item in ViewModel.SettingsItems)
            {
                var listItem = new ListItemWidgetView(this);
                listItem.Orientation = Orientation.Vertical;
                // Check-mark rows show each item's on state and have a control tap action as well
                // as the navigate action.
                listItem.Type = ListItemWidget.ListItemType.CheckMark;
                listItem.TitleText = item.TitleText;
                listItem.SubTitleText = item.SubTitleText;
                listItem.Enabled = item.ItemEnabled;
                listItem.NavigateAction = item.NavigateCommand;
                listItem.ControlClickedAction = item.ControlClickedCommand;
                listItem.ItemOn = item.ItemOn;

                listItemWrapper.AddView(listItem);
            }
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            CreateListItemsFromModels();
        }

        protected override void OnDestroy()
        {
            // Unsubscribing here keeps the view model from calling back into a destroyed activity.
            ViewModel.DataChanged -= OnDataChanged;
            base.OnDestroy();
        }
    }
}
