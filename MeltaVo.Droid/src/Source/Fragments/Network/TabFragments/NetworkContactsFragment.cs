/*
 * Shows a searchable list of contacts that comes from NetworkContactsViewModel, and tints the
 * search bar to match what is shown. OnCreateView runs the setup steps in a fixed order: find the
 * views, style the search input, create the recycler adapter, bind adapter properties to the view
 * model, then subscribe to view model property changes. The bindings need the adapter created just
 * before them, and the first background update needs `_searchWrapper`. Creation ends by restoring
 * any saved search term and then reloading the data. The property change subscription is removed
 * again in both OnDestroy and Dispose.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Contacts;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;
using System;
using System.Linq;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments
{
	[Android.Runtime.Register("meltavo.droid.source.fragments.network.tabfragments.NetworkContactsFragment")]
    public class NetworkContactsFragment : MvxBaseFragment<NetworkContactsViewModel>
	{
        /// <summary>
        /// The same key is written in OnSaveInstanceState and read back from RestoredData during
        /// OnCreateView.
        /// </summary>
        const string StateKeySearchValue = "CurrentSearchValue";
		LinearLayout _searchWrapper;
		StaticTextInputLayoutWidgetView _searchInputWidget;
		RecyclerView _contactsRecyclerView;

		ContactsRecyclerAdapter _adapter;

		#region Xamarin Calls

		public override int LayoutResource => Resource.Layout.layout_fragment_network_contacts;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            LoadViewReferences();
			SetupSearchInputVisuals();
            SetupContactsRecycler();
            InitiateViewModelBindings();
            SetupSearchBackgroundColorSwitch();

            // Tracks whether the restore branch already reloaded, so the data reloads exactly once
            // per OnCreateView.
            var didRestoreState = false;

            // Restoring needs both the bundle passed in and the base class's RestoredData to be
            // non-null. A null or empty saved term falls through to a plain reload.
            if (savedInstanceState != null && RestoredData != null)
            {
                var restoredSearchValue = RestoredData.GetString(StateKeySearchValue);
                if (!String.IsNullOrEmpty(restoredSearchValue))
                {
                    didRestoreState = true;
                    // The widget text and the view model's SearchText are set separately. The
                    // reload then runs with the restored term in place.
                    _searchInputWidget.Text = restoredSearchValue;
                    this.ViewModel.SearchText = restoredSearchValue;
                    this.ViewModel.ReloadDataCommand.Execute();
                }
            }

            if (!didRestoreState)
            {
                this.ViewModel.ReloadDataCommand.Execute();
            }

            return RootView;
        }
		#endregion

		void LoadViewReferences()
		{
			this._searchWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.searchWrapper);
			this._searchInputWidget = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.searchInput);
			this._contactsRecyclerView = RootView.FindViewById<RecyclerView>(Resource.Id.networkContactsRecycler);
        }

        void SetupSearchInputVisuals()
		{
			SetSearchInputIcon();
			TweakFunctionalSearchInput();
			RemoveSearchInputBottomPadding();
		}

		void SetSearchInputIcon()
		{
            var searchIcon = ContextCompat.GetDrawable(this.Context, Resource.Drawable.icon_network_search);
            // The icon takes the hint text colour so that it matches the placeholder. It is placed
            // in the right-hand compound drawable slot.
            var iconTintColor = _searchInputWidget.EditText.CurrentHintTextColor;
			DrawableCompat.SetTint(searchIcon, iconTintColor);
            _searchInputWidget.EditText.SetCompoundDrawablesWithIntrinsicBounds(null, null, searchIcon, null);
		}

		void TweakFunctionalSearchInput()
		{
			_searchInputWidget.TitleLabel.Visibility = ViewStates.Gone;
            // Turns off keyboard suggestions. Together with single-line mode and the Done action,
            // pressing the action key gives Done instead of a new line.
            _searchInputWidget.EditText.SetRawInputType(InputTypes.TextFlagNoSuggestions);
			_searchInputWidget.EditText.SetSingleLine();
			_searchInputWidget.EditText.ImeOptions = ImeAction.Done;
		}

		void RemoveSearchInputBottomPadding()
		{
			var layoutParams = (LinearLayout.LayoutParams)_searchInputWidget.LayoutParameters;
            // Sets a negative bottom margin equal to the input_widget_margin_bottom dimension. For
            // example, a 16px dimension gives a margin of -16px, which pulls the next view up. The
            // cast above requires the widget's parent to be a LinearLayout.
            layoutParams.BottomMargin = 0 - Context.Resources.GetDimensionPixelSize(Resource.Dimension.input_widget_margin_bottom);
			_searchInputWidget.LayoutParameters = layoutParams;
		}

        void SetupContactsRecycler()
		{
            // This starting value is replaced by the view model's value once the bindings are
            // applied.
            _adapter = new ContactsRecyclerAdapter(this.Context) { ShowAlphabeticalIndicators = true };
			_contactsRecyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
			_contactsRecyclerView.SetAdapter(_adapter);
		}

		void InitiateViewModelBindings()
		{
			var bindingSet = this.CreateBindingSet<NetworkContactsFragment, NetworkContactsViewModel>();

			bindingSet.Bind(_adapter)
					  .For(ad => ad.Contacts)
					  .To(vm => vm.EnhancedContactList);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.NavigateCommand)
                      .To(vm => vm.OnItemClickCommand);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.DeleteCommand)
                      .To(vm => vm.ItemDeleteCommand);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.ShowAlphabeticalIndicators)
                      .To(vm => vm.ShowAlphabeticalIndicators);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.SuggestionsIndicatorText)
                      .To(vm => vm.SuggestionsIndicator);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.NoLocalContactsItemText)
                      .To(vm => vm.NoLocalContactsFoundText);

            bindingSet.Bind(_adapter)
                      .For(ad => ad.ShowNoLocalContactsItem)
                      .To(vm => vm.ShowNoLocalContactsFoundMessage);

            bindingSet.Apply();
		}

        void SetupSearchBackgroundColorSwitch()
        {
            // Needs InitiateViewModelBindings and LoadViewReferences to have run, because the
            // handler reads `_searchWrapper` and the bound list.
            this.ViewModel.PropertyChanged += OnModelPropertyChanged;
            UpdateSearchInputBackgroundColor();
        }

        void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the contact list or the search term trigger a recolour. Every other
            // property is ignored.
            switch (e.PropertyName)
            {
                case nameof(NetworkContactsViewModel.EnhancedContactList):
                case nameof(NetworkContactsViewModel.SearchText):
                    UpdateSearchInputBackgroundColor();
                    break;
            }
        }

        void UpdateSearchInputBackgroundColor()
        {
            var searchTerm = this.ViewModel.SearchText;
            var contactsList = this.ViewModel.EnhancedContactList;

            // With no search term, the bar is white if there are any contacts and transparent
            // otherwise. For example, no search with 3 contacts gives white, and no search with 0
            // contacts gives transparent.
            if (String.IsNullOrEmpty(searchTerm))
            {
                var backgroundColorResource = contactsList.Count > 0 ? Android.Resource.Color.White : Android.Resource.Color.Transparent;
                var backgroundColor = ContextCompat.GetColor(this.Context, backgroundColorResource);
                _searchWrapper.SetBackgroundColor(new Color(backgroundColor));
            }
            else
            {
                // During a search, only local contacts count. For example, 4 results with none
                // local gives transparent.
                var trueContacts = contactsList.Where(contact => contact.IsLocal).ToList();

                var backgroundColorResource = trueContacts.Count() > 0 ? Android.Resource.Color.White : Android.Resource.Color.Transparent;

                var backgroundColor = ContextCompat.GetColor(this.Context, backgroundColorResource);

                // The no-local-contacts message forces white, even when the local count is zero.
                if (this.ViewModel.ShowNoLocalContactsFoundMessage)
                {
                    backgroundColor = ContextCompat.GetColor(this.Context, Android.Resource.Color.White);
                }

                _searchWrapper.SetBackgroundColor(new Color(backgroundColor));
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Saves the term even when it is null or empty. The restore path in OnCreateView
            // ignores such values.
            outState.PutString(StateKeySearchValue, this.ViewModel.SearchText);
            base.OnSaveInstanceState(outState);
        }

        void TeardownSearchBackgroundColorSwitch()
        {
            // The null check lets this run from Dispose even if the view model was never set.
            // Removing the handler twice, once from OnDestroy and once from Dispose, is harmless
            // because removing a handler that is not attached does nothing.
            if (this.ViewModel != null)
            {
                this.ViewModel.PropertyChanged -= OnModelPropertyChanged;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            TeardownSearchBackgroundColorSwitch();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on explicit disposal, not on the finalizer path, is the view model event
                // detached.
                this.TeardownSearchBackgroundColorSwitch();
            }

            base.Dispose(disposing);
        }
    }
}
