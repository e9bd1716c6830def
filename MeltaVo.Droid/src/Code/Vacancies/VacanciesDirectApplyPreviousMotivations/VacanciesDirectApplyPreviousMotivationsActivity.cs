/*
 * Shows a portrait modal screen with a swipeable carousel of JobApplication items, a header and a
 * bottom-sheet button, all bound to VacanciesDirectApplyPreviousMotivationsViewModel. OnCreate
 * inflates the layout and restores saved state if there is a bundle. It then finds the views,
 * binds them, and finally attaches the carousel adapter, which shares this activity's binding
 * context. OnSaveInstanceState writes the view model's PreviousMotivations list as JSON along with
 * its CurrentIndex. RestoreInstance reads both back from the inherited RestoredData and applies
 * them to the view model on the UI thread.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Carousels;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyPreviousMotivations;
using MeltaVo.Core.Utils;
using ScreenOrientation = Android.Content.PM.ScreenOrientation;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesDirectApplyPreviousMotivations
{
    [Activity(Label = "VacanciesDirectApplyPreviousMotivationsActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = (SoftInput.AdjustResize | SoftInput.StateAlwaysHidden))]
    public class VacanciesDirectApplyPreviousMotivationsActivity : Code.Common.Modals.BaseSinglePageModalActivity<VacanciesDirectApplyPreviousMotivationsViewModel>
    {
        private Header _topHeader;
        private Carousel _carousel;
        private SingleTextButtonBottomSheet _bottomSheet;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.vacancies_direct_apply_previous_motivations_layout);

            // Restoring runs before the views are looked up; this works because RestoreInstance
            // touches only the view model, never the views.
            if (bundle is not null)
            {
                RestoreInstance();
            }
            
            _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.buttonBottomSheet);
            _topHeader = FindViewById<Header>(Resource.Id.header);
            _carousel = FindViewById<Carousel>(Resource.Id.previousMotivationsCarousel);
            // Swiping lets the user move between items, and a padding of zero is set explicitly on
            // the carousel.
            _carousel.Swipeable = true;
            _carousel.Padding = 0f;

            SetBindings();

            // The adapter is created after SetBindings, and it reuses this activity's binding
            // context so each item can build its own context from the same layout inflater holder.
            _carousel.Adapter = new VacanciesDirectApplyPreviousMotivationsAdapter(BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            var jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            // State is written only when the view model, the JSON converter and the list are all
            // present; base.OnSaveInstanceState is called only inside this branch.
            if (ViewModel is not null && jsonConverter is not null && ViewModel?.PreviousMotivations is not null)
            {
                var serializedPreviousMotivations = jsonConverter.SerializeObject(ViewModel.PreviousMotivations);
                // These two keys must match the ones RestoreInstance reads back, or the restored
                // list and index will be lost.
                outState.PutString("PreviousMotivations", serializedPreviousMotivations);
                outState.PutInt("CurrentIndex", ViewModel.CurrentIndex);
                
                base.OnSaveInstanceState(outState);    
            }
        }

        private void RestoreInstance()
        {
            if (RestoredData is null)
            {
                return;
            }
            
            var serializedData = RestoredData.Get("PreviousMotivations");
            // Get returns a Java object, so ToString turns it back into the JSON text written
            // under the same key in OnSaveInstanceState.
            var deserializedPreviousMotivations = JsonConverter.DeserializeObject<List<Core.Code.Vacancies.Common.JobApplication>>(serializedData.ToString());
            var currentIndex = RestoredData.GetInt("CurrentIndex");
            
            // The restored list and index are applied on the UI thread, so the change
            // notifications they raise reach the bound views from that thread.
            RunOnUiThread(() =>  
            {
                ViewModel.PreviousMotivations.ReplaceWith(deserializedPreviousMotivations);
                ViewModel.CurrentIndex = currentIndex;
            });
        }

        private void SetBindings()
        {
            // Each Bind below pairs a view property with a view model property, and none of them
            // take effect until Apply runs at the end.
            var set = this.CreateBindingSet<VacanciesDirectApplyPreviousMotivationsActivity, VacanciesDirectApplyPreviousMotivationsViewModel>();

            //Header
            set.Bind(_topHeader.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_topHeader)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceClose);

            set.Bind(_topHeader)
                .For(p => p.HasMask)
                .To(vm => vm.HeaderHasCurve);

            set.Bind(_topHeader)
                .For(p => p.CurveHeight)
                .To(vm => vm.CurveHeight);

            set.Bind(_topHeader)
                .For(v => v.BackgroundColor)
                .To(vm => vm.HeaderBackgroundColor);

            set.Bind(_topHeader.NavigationBar)
                .For(v => v.TextAndButtonTintColor)
                .To(vm => vm.HeaderTextTintColor);

            set.Bind(_topHeader.NavigationBar)
                .For(v => v.DividerBackgroundColor)
                .To(vm => vm.DividerBackgroundColor);

            // The bottom sheet's single button takes its label and its click action from the view
            // model's apply members.
            set.Bind(_bottomSheet.FirstTextButton)
                .For(x => x.Text)
                .To(vm => vm.ApplyButtonText);

            set.Bind(_bottomSheet.FirstTextButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.ApplyCommand);
            set.Apply();
        }
    }
}
