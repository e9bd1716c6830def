/*
 * Hosts a portrait-only modal screen for AvailabilityExtraExplanationViewModel. OnCreate inflates
 * the layout and looks up the header view, then SetDataBinding wires the header's left button to
 * the view model's back command and the button icon to ImageResourceClose. The header must be
 * found before SetDataBinding runs, because every binding targets _header.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Availability;
using MeltaVo.Droid.Code.Common.Modals;

namespace MeltaVo.Droid.Code.Availability
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "AvailabilityExtraExplanationActivity", WindowSoftInputMode = SoftInput.StateHidden)]
    public class AvailabilityExtraExplanationActivity : BaseSinglePageModalActivity<AvailabilityExtraExplanationViewModel>
    {
        private Header _header;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.availability_extra_explanation);

            _header = FindViewById<Header>(Resource.Id.availability_extra_explanation_header);

            SetDataBinding();
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<AvailabilityExtraExplanationActivity, AvailabilityExtraExplanationViewModel>();
            set.Bind(_header.NavigationLeftImageButton).For(view => view.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(view => view.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            // Apply is what makes the queued Bind calls take effect; a binding added after it
            // would not be applied.
            set.Apply();
        }
    }
}
