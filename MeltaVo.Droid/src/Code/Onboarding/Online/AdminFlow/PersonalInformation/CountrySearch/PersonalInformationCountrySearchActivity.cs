/*
 * Shows a country search screen: a header, a text input with an image button and error feedback,
 * and a flat list. OnCreate inflates the layout, finds and configures the views, attaches a row
 * adapter built from the activity's binding context, and then binds the views to the view model.
 * OnResume activates and focuses the input each time the screen comes back. With the soft input
 * mode, the keyboard starts hidden and the window resizes when the keyboard appears.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch
{
    /// <summary>
    /// StateHidden keeps the keyboard closed when the activity opens, and AdjustResize shrinks the
    /// window to make room once the keyboard is shown.
    /// </summary>
    [Activity(Label = "PersonalInformationCountrySearchActivity", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class PersonalInformationCountrySearchActivity : BaseSinglePageModalActivity<PersonalInformationCountrySearchViewModel>
    {
        private ActionInputFieldWithFeedback _locationInputText;
        private Header _header;
        private ListView _locationList;
        private PersonalInformationCountrySearchAdapter _countrySearchAdapter;
        protected override void OnCreate(Bundle bundle)
        {
            // SetContentView and every FindViewById below must run after this base call. The
            // lookups also need the layout set first, or they return null.
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PersonalInformationCountrySearchActivity);

            _header = FindViewById<Header>(Resource.Id.header);
            _locationInputText = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.locationInputText);
            _locationInputText.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            // This icon is read from the view model only once, at creation. It is not bound, so
            // later changes to ImageResourceLocation do not reach the field.
            _locationInputText.ImageResource = ViewModel.ImageResourceLocation;

            _locationList = FindViewById<ListView>(Resource.Id.locationList);
            // These three settings make the list a plain static list, with no pull-to-refresh, no
            // dividers and no paging on scroll.
            _locationList.EnablePullToRefresh = false;
            _locationList.ShowDivider = false;
            _locationList.EnableLoadMore = false;

            // The cast yields null if the binding context is not an IMvxAndroidBindingContext. The
            // adapter takes its layout inflater holder from this context when it creates rows.
            _countrySearchAdapter = new PersonalInformationCountrySearchAdapter(BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext);
            _locationList.Adapter = _countrySearchAdapter;

            // Bindings are created last because they target fields that are only assigned above.
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // This runs on every resume, not just the first, so returning to the screen puts the
            // cursor back in the field.
            _locationInputText.InteractionState = InputFieldInteractionState.Active;
            _locationInputText.RequestFocus();
        }

        private void SetDataBinding()
        {
            // The set only collects binding descriptions; none of them take effect until Apply is
            // called.
            MvxFluentBindingDescriptionSet<PersonalInformationCountrySearchActivity, PersonalInformationCountrySearchViewModel> set =
                      this.CreateBindingSet<PersonalInformationCountrySearchActivity, PersonalInformationCountrySearchViewModel>();

            set.Bind(_header.NavigationLeftImageButton)
               .For("Click")
               .To(vm => vm.BackCommand);
            set.Bind(_header)
               .For(v => v.LeftImageButtonResource)
               .To(vm => vm.ImageResourceClose);

            set.Bind(_locationInputText)
               .For(v => v.HintText)
               .To(vm => vm.LocationHintText);
            set.Bind(_locationInputText)
               .For(v => v.Text)
               .To(vm => vm.LocationUserInput);
            // The lambda parameter here is the input field, despite its name.
            // ContentStateInputFieldLocation drives the field's visual state.
            set.Bind(_locationInputText)
               .For(vm => vm.ContentState)
               .To(vm => vm.ContentStateInputFieldLocation);
            // The return key was set to Done at creation, and pressing it runs this command.
            set.Bind(_locationInputText)
               .For(v => v.KeyboardReturnButtonClick)
               .To(vm => vm.LocationInputFieldKeyboardReturnButtonClickCommand);
            // Validation text goes to the feedback sub-field, not to the input itself.
            set.Bind(_locationInputText.FeedbackTextField)
               .For(v => v.TextError)
               .To(vm => vm.InvalidLocationText);
            // The image button inside the input gets its own command, separate from the keyboard
            // return action.
            set.Bind(_locationInputText.ImageButton)
               .For("Click")
               .To(vm => vm.LocationInputFieldImageButtonClickCommand);
            set.Apply();
        }
    }
}
