/*
 * Lists lookup values for the user to pick from. OnCreate builds the adapter with the view model's
 * item click command and body texts, and attaches it with a vertical LinearLayoutManager. It binds
 * the adapter's LookUpData and SelectedData to the view model so the adapter follows later
 * changes. Both the header's left button and the back press run BackCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MeltaVo.Core.ViewModels.ContactNetwork;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Droid.Source.Views.Network.Adapters.NetworkLookupDataSelection;
using MeltaVo.Droid.Source.Widgets;
using System;
using System.Diagnostics;

namespace MeltaVo.Droid.Source.Views.Network
{
    [Activity(Label = "NetworkLookupDataSelection", WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class NetworkLookupDataSelectionView : BaseView<NetworkLookupDataSelectionViewModel>
    {
        private AutoSizingHeaderWidgetView _headerWidgetView;
        private RecyclerView _recyclerView;
        private NetworkLookupDataSelectionAdapter _adapter;

        public NetworkLookupDataSelectionView() : base(Resource.Layout.network_lookup_data_selection_view)
        {
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.headerWidgetView);
            // Centers the header title.
            _headerWidgetView.TitleViewGravity = GravityFlags.Center;
            _headerWidgetView.OnLeftButtonClicked += OnLeftHeaderButtonClicked;

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            // The title and subtitle texts are read once here, so later changes on the view model
            // do not reach the adapter.
            _adapter = new NetworkLookupDataSelectionAdapter(this, ViewModel.OnItemClickCommand, ViewModel.BodyTitleText, ViewModel.BodySubTitleText);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);

            var set = this.CreateBindingSet<NetworkLookupDataSelectionView, NetworkLookupDataSelectionViewModel>();
            // These bindings are inactive until Apply runs below.
            set.Bind(_adapter).For(ad => ad.LookUpData).To(vm => vm.LookupData);
            set.Bind(_adapter).For(ad => ad.SelectedData).To(vm => vm.SelectedData);

            set.Apply();
        }

        public override bool HandleBackPress()
        {
            ViewModel?.BackCommand?.Execute();
            // Returns true after running BackCommand, reporting the back press as handled here.
            return true;
        }

        protected override void OnDestroy()
        {
            // Removes the handler added in OnCreate so the header widget no longer calls into this
            // activity.
            _headerWidgetView.OnLeftButtonClicked -= OnLeftHeaderButtonClicked;

            base.OnDestroy();
        }

        private async void OnLeftHeaderButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }
    }
}
