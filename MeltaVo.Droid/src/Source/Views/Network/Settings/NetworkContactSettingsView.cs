/*
 * Shows a portrait network contact settings screen with a header whose left button goes back, plus
 * two list rows, terms and sign out, created in code and appended to a wrapper layout. OnCreate
 * resolves the layout views, wires the header, creates and adds the rows, and only then binds them
 * to NetworkContactSettingsViewModel, because the bindings need the row instances. Row titles, tap
 * actions and the sign out row's visibility come from the view model. The header subscription is
 * removed in OnDestroy.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Base;
using MeltaVo.Core.ViewModels.Network;
using MeltaVo.Droid.Source.Converters.VisibilityConverters;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Network.Settings
{
    [Activity(
        Label = "Network settings",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden
    )]
    public class NetworkContactSettingsView : BaseView<NetworkContactSettingsViewModel>
    {
        private AutoSizingHeaderWidgetView _headerView;
        private LinearLayout _settingsWrapperView;
        /// <summary>
        /// Both rows exist only in code, not in the layout resource.
        /// </summary>
        private ListItemWidgetView _termsSettingView;
        private ListItemWidgetView _signoutSettingView;

        public NetworkContactSettingsView() : base(Resource.Layout.view_network_contact_settings)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ResolveStaticViews();
            SetupHeaderActions();

            // Rows must be created before they are added and bound. Reversing these calls would
            // pass null views to AddView and to the binding set.
            InitializeCreateSettingViews();
            AddSettingViews();
            SetupViewModelBindings();
        }

        private void ResolveStaticViews()
        {
            _headerView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.view_network_settings_headerview);
            _settingsWrapperView = FindViewById<LinearLayout>(Resource.Id.LinearLayout_settingsWrapper);
        }

        private void SetupHeaderActions()
        {
            if (_headerView != null)
            {
                _headerView.OnLeftButtonClicked += OnLeftHeaderOptionClick;
            }
        }

        private void TeardownHeaderActions()
        {
            if (_headerView != null)
            {
                _headerView.OnLeftButtonClicked -= OnLeftHeaderOptionClick;
            }
        }

        private async void OnLeftHeaderOptionClick(object sender, EventArgs e)
        {
            object navigationData = null;
            // Runs the view model's back command with null navigation data. The handler is async
            // void because the header event expects a void delegate.
            await ViewModel?.BackCommand?.ExecuteAsync(navigationData);
        }

        private ListItemWidgetView CreateSimpleSettingView()
        {
            // Titles start empty and are filled by the bindings applied later in OnCreate.
            var childView = new ListItemWidgetView(this)
            {
                Orientation = Orientation.Vertical,
                Type = ListItemWidget.ListItemType.Normal,
                TitleText = string.Empty,
                SubTitleText = string.Empty,
                Enabled = true
            };

            return childView;
        }

        private void InitializeCreateSettingViews()
        {
            _termsSettingView = CreateSimpleSettingView();
            _signoutSettingView = CreateSimpleSettingView();
        }

        private void AddSettingViews()
        {
            // The order of AddView calls sets the on-screen order, terms above sign out.
            // _settingsWrapperView is used without a null check, so ResolveStaticViews must have
            // found it.
            _settingsWrapperView.AddView(_termsSettingView);
            _settingsWrapperView.AddView(_signoutSettingView);
        }

        private void SetupViewModelBindings()
        {
            // Without a view model no bindings are created, leaving both rows with empty titles
            // and no actions.
            if (ViewModel != null)
            {
                var bindings = this.CreateBindingSet<NetworkContactSettingsView, NetworkContactSettingsViewModel>();
                bindings.Bind(_termsSettingView)
                        .For(sv => sv.TitleText)
                        .To(vm => vm.TermsButtonText);
                bindings.Bind(_termsSettingView)
                        .For(sv => sv.NavigateAction)
                        .To(vm => vm.ShowTermsCommand);
                // ShowSignoutOption is a boolean converted to Visibility by
                // BooleanToVisibleValueConverter. This lets the sign out row be hidden while the
                // terms row always shows.
                bindings.Bind(_signoutSettingView)
                        .For(sv => sv.Visibility)
                        .To(vm => vm.ShowSignoutOption)
                        .WithConversion(BooleanToVisibleValueConverter.Name);
                bindings.Bind(_signoutSettingView)
                        .For(sv => sv.TitleText)
                        .To(vm => vm.SignOutButtonText);
                bindings.Bind(_signoutSettingView)
                        .For(sv => sv.NavigateAction)
                        .To(vm => vm.SignOutCommand);
                // None of the declared targets receive values until Apply is called.
                bindings.Apply();
            }
        }

        protected override void OnDestroy()
        {
            // Unsubscribes the header click, so the header's event no longer holds a reference to
            // the destroyed activity.
            TeardownHeaderActions();
            base.OnDestroy();
        }
    }
}
