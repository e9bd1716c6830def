/*
 * Shows a company's contacts in a vertical RecyclerView under a header whose left button runs the
 * view model's back command. OnCreate builds the adapter with the view model's local-contact and
 * item-click commands, binds the adapter's ContactCategoryItems to CompanyContacts, and only then
 * runs the reload command, so contacts loaded by it reach the adapter through the applied binding.
 */
using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.ViewModels.Network;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Network.CompanyDetail {
    [Activity (
        Label = "Network company details view",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden
    )]
    public class NetworkCompanyDetailsView : BaseView<NetworkCompanyDetailsViewModel> {
        private AutoSizingHeaderWidgetView _header;
        private NetworkCompanyDetailsAdapter _adapter;
        private RecyclerView _recyclerView;

        public NetworkCompanyDetailsView() : base (Resource.Layout.view_network_details) { }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            _header = this.FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header);
            _header.OnLeftButtonClicked += async (sender, e) => await ViewModel?.BackCommand?.ExecuteAsync();

            _recyclerView = this.FindViewById<RecyclerView>(Resource.Id.details_recycler_views);

            // Reads ViewModel directly, so it must come after base.OnCreate has set up the view
            // model.
            _adapter = new NetworkCompanyDetailsAdapter(this, ViewModel.UpdateLocalContactCommand, ViewModel.OnItemClickCommand);

            // A LinearLayoutManager lays the rows out as a single vertical list.
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);

            var set = this.CreateBindingSet<NetworkCompanyDetailsView, NetworkCompanyDetailsViewModel>();
            set.Bind(_adapter).For(ad => ad.ContactCategoryItems).To(vm => vm.CompanyContacts);
            set.Apply();

            ViewModel.ReloadCompanyNetworkCommand.Execute();
        }
    }
}
