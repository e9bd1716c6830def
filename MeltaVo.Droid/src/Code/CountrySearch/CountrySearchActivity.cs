/*
 * Lets the user search for a country in a modal screen. A location input field and a result list
 * are bound to CountrySearchViewModel, and the list rows come from CountrySearchAdapter and
 * CountrySuggestionViewHolder. OnCreate finds the views, then SetBehaviour configures them and
 * creates the adapter, and SetDataBinding wires them to the view model. While the screen is
 * resumed, it listens to the input's content state and restores the location icon and tint
 * whenever the field is not populated. A separate list item hides the keyboard and then hands off
 * to the view model's country-missing command.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.CountrySearch;
using MeltaVo.Droid.Code.Common.Modals;
using MeltaVo.Droid.Source.Utilities;
using System;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Code.CountrySearch
{
    [Activity(Label = "CountrySearchActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class CountrySearchActivity : BaseSinglePageModalActivity<CountrySearchViewModel>
    {
        ActionInputFieldWithFeedback _locationInputText;
        Header _header;

        ListView _locationList;
        CountrySearchAdapter _countrySearchAdapter;

        NavigationalListItem _navigationalListItemCountryMissing;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.CountrySearchActivity);

            _header = FindViewById<Header>(Resource.Id.country_search_header);
            _locationInputText = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.CountrySearch_LocationInputText);
            _navigationalListItemCountryMissing = FindViewById<NavigationalListItem>(Resource.Id.CountrySearch_NavigationalListItemCountryMissing);
            _locationList = FindViewById<ListView>(Resource.Id.CountrySearch_LocationList);

            // Both helpers use the views found above, so they have to run after the FindViewById
            // calls.
            SetBehaviour();
            SetDataBinding();
        }

        protected async override void OnResume()
        {
            base.OnResume();

            _locationInputText.InteractionState = InputFieldInteractionState.Focused;
            // The handler is added on every resume and removed in OnPause; without that removal,
            // each pause and resume cycle would attach another copy and the handler would run
            // several times per change.
            _locationInputText.ContentStateChanged += OnLocationInputText_ContentStateChanged;
            // Tints are reapplied directly from the view model on each resume, in addition to the
            // bindings set up in SetDataBinding.
            _locationInputText.ImageButton.ImageTintIdle = ViewModel.LocationImageColor;
            _locationInputText.ImageButton.ImageTintPressed = ViewModel.LocationImageColor;

            // OnResume is async void, so it returns to the framework at this await, and the focus
            // request below runs about 200 ms later, outside the lifecycle call.
            await Task.Delay(200);

            _locationInputText.RequestFocus();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _locationInputText.ContentStateChanged -= OnLocationInputText_ContentStateChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // Removing a handler that is not attached has no effect on a C# event, so repeating
            // the removal already done in OnPause changes nothing.
            if (disposing)
            {
                if (_locationInputText != null)
                {
                    _locationInputText.ContentStateChanged -= OnLocationInputText_ContentStateChanged;
                }
            }
            base.Dispose(disposing);
        }


        private void SetBehaviour()
        {
            _locationInputText.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _locationInputText.ImageResource = ViewModel.ImageResourceLocation;

            // The list only shows results, so pull-to-refresh, dividers and load-more paging are
            // all turned off.
            _locationList.EnablePullToRefresh = false;
            _locationList.ShowDivider = false;
            _locationList.EnableLoadMore = false;
     
            // The adapter shares the activity's binding context, so each row can build its own
            // context from its layout inflater holder; the 'as' cast passes null if the context is
            // not an IMvxAndroidBindingContext.
            _countrySearchAdapter = new CountrySearchAdapter(BindingContext as IMvxAndroidBindingContext);
            _locationList.Adapter = _countrySearchAdapter;

            // The list item gets a local async command rather than a binding, so the keyboard can
            // be hidden before the view model is involved.
            _navigationalListItemCountryMissing.ClickCommand = new MvxAsyncCommand(OnNavigationalListItemCountryMissingClicked);
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<CountrySearchActivity, CountrySearchViewModel>();

            bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);

            bindingSet.Bind(_locationInputText).For(v => v.Text).To(vm => vm.LocationUserInput);
            bindingSet.Bind(_locationInputText).For(v => v.ContentState).To(vm => vm.ContentStateInputFieldLocation);
            bindingSet.Bind(_locationInputText).For(v => v.KeyboardReturnButtonClick).To(vm => vm.LocationInputFieldKeyboardReturnButtonClickCommand);
            bindingSet.Bind(_locationInputText.FeedbackTextField).For(v => v.TextError).To(vm => vm.InvalidLocationText);
            bindingSet.Bind(_locationInputText).For(v => v.ImageResource).To(vm => vm.ImageResourceLocation);

            // Idle and pressed tints share one colour, so the image button does not change colour
            // while it is pressed.
            bindingSet.Bind(_locationInputText.ImageButton).For(v => v.ImageTintIdle).To(vm => vm.LocationImageColor);
            bindingSet.Bind(_locationInputText.ImageButton).For(v => v.ImageTintPressed).To(vm => vm.LocationImageColor);

            bindingSet.Bind(_locationInputText.ImageButton).For(v => v.ClickCommand).To(vm => vm.LocationInputFieldImageButtonClickCommand);

            // None of the bindings above take effect until Apply runs.
            bindingSet.Apply();
        }

        private async Task OnNavigationalListItemCountryMissingClicked()
        {
            // The keyboard is hidden first, and the 100 ms pause lets that start before the view
            // model's command runs.
            KeyboardUtilities.HideKeyboard(_locationInputText, this);

            await Task.Delay(100);

            await ViewModel.CountryMissingClickCommand?.ExecuteAsync(null);
        }

        private void OnLocationInputText_ContentStateChanged(object sender, InputFieldContentState e)
        {
            // Only the Populated state keeps the current image; every other state resets the image
            // resource and both tints to the view model's location values.
            if (e != InputFieldContentState.Populated)
            {
                _locationInputText.ImageResource = ViewModel.ImageResourceLocation;
                _locationInputText.ImageButton.ImageTintIdle = ViewModel.LocationImageColor;
                _locationInputText.ImageButton.ImageTintPressed = ViewModel.LocationImageColor;
            }
        }
    }

    /// <summary>
    /// Row adapter for the country result list; it differs from its base only in how row views and
    /// holders are created.
    /// </summary>
    public class CountrySearchAdapter : ListViewAdapter
    {
        public CountrySearchAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each row gets its own binding context, built from the parent's context and the
            // adapter's shared inflater holder, so the bindings in the row layout attach to that
            // row's data.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // attachToRoot is false because RecyclerView adds the row view to the parent itself.
            var itemView = bindingContext.BindingInflate(Resource.Layout.CountrySearchViewHolder, parent, false);

            var viewHolder = new CountrySuggestionViewHolder(itemView, bindingContext);
            return viewHolder;
        }
    }

    /// <summary>
    /// Row holder that adds no behaviour to ListViewViewHolder; its click override only defers to
    /// the base.
    /// </summary>
    public class CountrySuggestionViewHolder : ListViewViewHolder
    {
        public CountrySuggestionViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
        }

        protected override void OnItemViewClick(object sender, EventArgs e)
        {
            base.OnItemViewClick(sender, e);
        }
    }
}
