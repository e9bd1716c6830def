/*
 * Runs the onboarding screen where the user searches for a country. OnCreate inflates the layout
 * and finds the views, SetBehaviour configures the list, adapter and missing-country item, and
 * SetDataBinding binds the header and input field to the view model. A content-state handler,
 * attached on each resume and detached on pause, restores the location icon whenever the field
 * leaves its error state.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Common.CountrySearch;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Source.Utilities;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Code.Onboarding.Common.CountrySearch
{
    /// <summary>
    /// AdjustResize resizes the window when the soft keyboard shows, so the list and input field
    /// stay visible above it.
    /// </summary>
    [Activity(Label = "OnboardingCountrySearchActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class OnboardingCountrySearchActivity : BaseSinglePageModalActivity<OnboardingCountrySearchViewModel>
    {
        #region declarations

        private ActionInputFieldWithFeedback _locationInputText;
        private Header _header;
        private ListView _locationList;
        private OnboardingCountrySearchAdapter _countrySearchAdapter;
        private NavigationalListItem _navigationalListItemCountryMissing;

        #endregion

        #region Protected methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the FindViewById lookups, which would otherwise find
            // nothing; SetBehaviour and SetDataBinding both dereference these fields.
            SetContentView(Resource.Layout.onboarding_country_search_page_layout);
            _header = FindViewById<Header>(Resource.Id.onboarding_location_search_header);
            _locationInputText = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.onboarding_country_search_inputfield);
            _navigationalListItemCountryMissing = FindViewById<NavigationalListItem>(Resource.Id.onboarding_country_search_navigational_list_country_missing);
            _locationList = FindViewById<ListView>(Resource.Id.onboarding_country_search_list);

            SetBehaviour();
            SetDataBinding();
        }

        /// <summary>
        /// Declared async void because the override returns void; code after the await runs once
        /// resume has returned to the framework.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            _locationInputText.InteractionState = MileFen.Core.Enums.InputFieldInteractionState.Enabled;
            _locationInputText.ContentStateChanged += OnLocationInputText_ContentStateChanged;
            _locationInputText.ImageButton.ImageTintIdle = ViewModel.LocationImageColor;
            _locationInputText.ImageButton.ImageTintPressed = ViewModel.LocationImageColor;

            await Task.Delay(200);
            _locationInputText.RequestFocus();
        }

        /// <summary>
        /// Pairs with the subscription in OnResume, so repeated pause and resume cycles do not
        /// stack handlers.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            _locationInputText.ContentStateChanged -= OnLocationInputText_ContentStateChanged;
        }

        /// <summary>
        /// Also detaches the handler on disposal, in case the activity is disposed while still
        /// subscribed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_locationInputText != null)
                {
                    _locationInputText.ContentStateChanged -= OnLocationInputText_ContentStateChanged;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void SetBehaviour()
        {
            _locationInputText.KeyboardReturnButtonType = MileFen.Core.Enums.KeyboardReturnButtonType.Search;
            _locationInputText.ImageResource = ViewModel.ImageResourceLocation;
            _locationList.EnablePullToRefresh = false;
            _locationList.ShowDivider = false;
            _locationList.EnableLoadMore = false;

            // The adapter shares the activity's binding context, whose inflater holder it uses to
            // create each row's own binding context.
            _countrySearchAdapter = new OnboardingCountrySearchAdapter(BindingContext as IMvxAndroidBindingContext);
            _locationList.Adapter = _countrySearchAdapter;
            // A null canExecute leaves the command always enabled, and false for concurrent
            // executions makes taps ignored while a previous run is still in progress.
            _navigationalListItemCountryMissing.ClickCommand = new MvxAsyncCommand(OnNavigationalListItemCountryMissingClicked, null, false);
        }

        private void SetDataBinding()
        {
            // Bindings declared on the set take effect only when Apply is called at the end.
            var set = this.CreateBindingSet<OnboardingCountrySearchActivity, OnboardingCountrySearchViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            // Two-way, so typed text reaches LocationUserInput and view model changes show in the
            // field; ContentState below is two-way too, so the view model can set an error state.
            set.Bind(_locationInputText).For(v => v.Text).TwoWay().To(vm => vm.LocationUserInput);
            set.Bind(_locationInputText).For(v => v.ContentState).TwoWay().To(vm => vm.ContentStateInputFieldLocation);
            set.Bind(_locationInputText).For(v => v.KeyboardReturnButtonClick).To(vm => vm.LocationInputFieldKeyboardReturnButtonClickCommand);
            set.Bind(_locationInputText.FeedbackTextField).For(v => v.TextError).To(vm => vm.InvalidLocationText);
            set.Bind(_locationInputText).For(v => v.ImageResource).To(vm => vm.ImageResourceLocation);
            set.Bind(_locationInputText.ImageButton).For(v => v.ImageTintIdle).To(vm => vm.LocationImageColor);
            set.Bind(_locationInputText.ImageButton).For(v => v.ImageTintPressed).To(vm => vm.LocationImageColor);
            set.Bind(_locationInputText.ImageButton).For(v => v.ClickCommand).To(vm => vm.LocationInputFieldImageButtonClickCommand);

            set.Apply();
        }

        /// <summary>
        /// Hiding the keyboard first and waiting 100 ms gives the keyboard time to start closing
        /// before the view model's command runs.
        /// </summary>
        private async Task OnNavigationalListItemCountryMissingClicked()
        {
            KeyboardUtilities.HideKeyboard(_locationInputText, this);
            await Task.Delay(100);
            await ViewModel.CountryMissingClickCommand?.ExecuteAsync(null);
        }

        private void OnLocationInputText_ContentStateChanged(object sender, MileFen.Core.Enums.InputFieldContentState e)
        {
            // Any state other than Error puts back the location image and its idle and pressed
            // tints from the view model.
            if (e != MileFen.Core.Enums.InputFieldContentState.Error)
            {
                _locationInputText.ImageResource = ViewModel.ImageResourceLocation;
                _locationInputText.ImageButton.ImageTintIdle = ViewModel.LocationImageColor;
                _locationInputText.ImageButton.ImageTintPressed = ViewModel.LocationImageColor;
            }
        }

        #endregion
    }
}
