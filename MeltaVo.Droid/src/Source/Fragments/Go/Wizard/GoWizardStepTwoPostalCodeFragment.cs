/*
 * Fragment for one step of the Go wizard that keeps the view model's GoFormData across fragment
 * recreation and keeps its host activity informed. On save, the form data is serialised to JSON
 * under the "GoFormData" key. When the view is recreated, that string is read back from
 * RestoredData, deserialised into the view model, and the button state is rechecked. Once the view
 * model is set, it is handed to the hosting GoWizardView. While resumed, tapping the content
 * wrapper hides the keyboard.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Core.ViewModels.Go.Wizard;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Go;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    public class GoWizardStepTwoPostalCodeFragment : MvxBaseFragment<GoWizardStepTwoPostalCodeSubViewModel>
    {
        private LinearLayout _contentWrapper;


        public override int LayoutResource => Resource.Layout.frag_go_wizard_steptwo_postalcode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The saved bundle only gates the restore; the data itself is read from RestoredData.
            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }
            _contentWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.frag_go_content_info_wrapper);
            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var serializeObject =
                DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>()?.SerializeObject(ViewModel.GoFormData);
            // This key must match the one read in RestoreInstanceState; if no converter resolves,
            // a null string is stored under it.
            outState.PutString("GoFormData", serializeObject);
            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(Code.Common.Services.SaveAndRestore.RestoredData restoredData)
        {
            if (restoredData == null || ViewModel == null) return;
            var serializer = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>();
            if (serializer == null) return;

            var goFormData = restoredData.GetString("GoFormData");

            // A missing or empty string leaves the view model untouched and skips the button
            // check.
            if(!string.IsNullOrEmpty(goFormData))
            {
                var formData = serializer.DeserializeObject<GoFormData>(goFormData);
                if (formData != null) ViewModel.UpdateMetaData(formData);

                // This runs even when deserialisation yields null, so the button reflects the view
                // model's current data.
                ViewModel.CheckButtonState();
            }
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (Activity is GoWizardView activity)
            {
                activity.SubViewModelChanged(ViewModel);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            if (_contentWrapper != null)
            {
                // The handler is attached here and detached in OnPause, so repeated resume cycles
                // never stack duplicate handlers.
                _contentWrapper.Click += OnBackgroundClicked;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            if (_contentWrapper != null)
            {
                _contentWrapper.Click -= OnBackgroundClicked;
            }
        }

        private void OnBackgroundClicked(object sender, EventArgs e)
        {
            // The sender is the content wrapper, whose view is passed to HideKeyboard.
            KeyboardUtilities.HideKeyboard((View)sender, RootView.Context);
        }
    }
}
