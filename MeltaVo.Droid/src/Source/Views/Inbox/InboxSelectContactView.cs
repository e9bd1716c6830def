/*
 * Shows the user's contacts in a RecyclerView so one can be picked, with the adapter's contact
 * list and item clicks bound to the view model. OnCreate first finds the views, then creates the
 * adapter that the bindings target, and only after binding asks the view model to load its data.
 * The header's right button leaves the screen through the view model's back command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels.Inbox;
using MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Contacts;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Views;


namespace MeltaVo.Droid.Source.Views.Inbox
{
    [Activity(Label = "Selecteer een netwerk contact", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class InboxSelectContactView : BaseView<InboxSelectContactViewModel>
    {
        private AutoSizingHeaderWidgetView _headerWidgetView;
        private RecyclerView _contactsRecycler;
        private ContactsRecyclerAdapter _adapter;


        public InboxSelectContactView() : base(Resource.Layout.view_inbox_select_contact)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            LoadViewReferences();

            // The adapter is created here, before InitiateViewModelBindings binds to it, because
            // the bindings need it to exist.
            SetupContactsRecycler();

            SetupCancelHeaderIconHandler();

            InitiateViewModelBindings();

            // Loading starts after the bindings are applied, so the loaded list reaches the
            // adapter through EnhancedContactList.
            ViewModel.ReloadDataCommand.Execute();
        }

        private void LoadViewReferences()
        {
            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.inboxSelectContact_view);
            _contactsRecycler = FindViewById<RecyclerView>(Resource.Id.recycler_contacts);
        }

        private void SetupContactsRecycler()
        {
            _adapter = new ContactsRecyclerAdapter(this, false);
            _adapter.ShowNoLocalContactsItem = false;
            _adapter.ShowAlphabeticalIndicators = true;

            _contactsRecycler.SetLayoutManager(new LinearLayoutManager(this));
            _contactsRecycler.SetAdapter(_adapter);
        }

        private void InitiateViewModelBindings()
        {
            var set = this.CreateBindingSet<InboxSelectContactView, InboxSelectContactViewModel>();

            // The contacts shown in the list track EnhancedContactList, and a tapped item runs
            // OnItemClickCommand through the adapter's NavigateCommand.
            set.Bind(_adapter).For(ad => ad.Contacts).To(vm => vm.EnhancedContactList);
            set.Bind(_adapter).For(ad => ad.NavigateCommand).To(vm => vm.OnItemClickCommand);

            set.Bind(_adapter).For(ad => ad.Contacts).To(vm => vm.EnhancedContactList);

            set.Apply();
        }

        private void SetupCancelHeaderIconHandler()
        {
            _headerWidgetView.OnRightButtonClicked += OnCancelHeaderOptionClicked;
        }

        private async void OnCancelHeaderOptionClicked(object sender, System.EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        private void TeardownCancelHeaderIconHandler()
        {
            _headerWidgetView.OnRightButtonClicked -= OnCancelHeaderOptionClicked;
        }

        protected override void OnDestroy()
        {
            // Detaches the header handler added in OnCreate, so the header no longer calls into
            // this destroyed activity.
            TeardownCancelHeaderIconHandler();

            base.OnDestroy();
        }
    }
}
