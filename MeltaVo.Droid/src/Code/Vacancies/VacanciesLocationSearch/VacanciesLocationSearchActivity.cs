/*
 * Modal screen where the user types a location for a vacancy search. OnCreate loads the layout and
 * sets the input field to show a search return key. It turns off pull-to-refresh, dividers and
 * load-more on the location list. It then binds the header close button and the input's text,
 * hint, state, error text and both input actions to the view model. OnResume puts focus back on
 * the input field each time the screen returns to the front.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Vacancies.VacanciesLocationSearch;
using MeltaVo.Droid.Code.Common.Modals;
using Android.OS;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.ListItems;
using MeltaVo.Core.Code.Vacancies.Common;
using System;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesLocationSearch
{
    [Activity(Label = "Vacancies Location Search",
        WindowSoftInputMode = SoftInput.StateVisible | SoftInput.AdjustResize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class VacanciesLocationSearchActivity : BaseSinglePageModalActivity<VacanciesLocationSearchViewModel>
    {
        private ActionInputFieldWithFeedback _locationInputText;
        private Header _header;
        private ListView _locationList;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.vacancies_location_search_layout);
            _header = FindViewById<Header>(Resource.Id.header);

            _locationInputText = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.locationInputTextField);
            _locationInputText.KeyboardReturnButtonType = KeyboardReturnButtonType.Search;
            // Read once from the view model rather than bound, so a later change to
            // ImageResourceLocation is not shown in the field.
            _locationInputText.ImageResource = ViewModel.ImageResourceLocation;

            _locationList = FindViewById<ListView>(Resource.Id.locationsList);
            _locationList.EnablePullToRefresh = false;
            _locationList.ShowDivider = false;
            _locationList.EnableLoadMore = false;
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, not only the first, so coming back to the modal puts focus
            // back in the field, in line with the StateVisible soft input mode.
            _locationInputText.InteractionState = InputFieldInteractionState.Focused;
            _locationInputText.RequestFocus();
        }

        private void SetDataBinding()
        {
            // All the bindings below sit in one set and take effect only at set.Apply.
            var set = this.CreateBindingSet<VacanciesLocationSearchActivity, VacanciesLocationSearchViewModel>();

            set.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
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
            set.Bind(_locationInputText)
                .For(v => v.ContentState)
                .To(vm => vm.ContentStateInputFieldLocation);
            // Pressing the keyboard's search key runs this command; the return key type was set to
            // Search in OnCreate.
            set.Bind(_locationInputText)
                .For(v => v.KeyboardReturnButtonClick)
                .To(vm => vm.LocationInputFieldKeyboardReturnButtonClickCommand);
            // The error message goes to the input's FeedbackTextField, separate from the
            // ContentState binding above.
            set.Bind(_locationInputText.FeedbackTextField)
                .For(v => v.TextError)
                .To(vm => vm.InvalidLocationText);
            set.Bind(_locationInputText.ImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.LocationInputFieldImageButtonClickCommand);

            set.Apply();
        }
    }
}
