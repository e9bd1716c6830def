/*
 * Hosts the fourth wizard step and keeps its form data when the fragment is recreated. On save,
 * the view model's GoFormData is serialized to JSON under the key GoFormData. On recreation,
 * OnCreateView passes the base fragment's RestoredData to RestoreInstanceState, which deserializes
 * it into the view model and rechecks the button state. While the fragment is resumed, a tap on
 * the content background hides the soft keyboard.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Base;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go.Wizard;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Go;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class GoWizardStepFourFragment : MvxBaseFragment<Core.SubViewModels.GoJob.Wizard.GoWizardStepFourSubViewModel>
    {
        /// <summary>
        /// Background container whose clicks dismiss the keyboard; it is looked up once in
        /// OnCreateView, and the lifecycle methods skip it when the lookup returned null.
        /// </summary>
        private LinearLayout _contentWrapper;

        public override int LayoutResource => Resource.Layout.fragment_go_wizard_step_four;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _contentWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.content_wrapper);


            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            // If no IMvxJsonConverter resolves, the stored string is null, and
            // RestoreInstanceState treats that as nothing to restore.
            var goFormDataSerialized = mvxJsonConverter?.SerializeObject(ViewModel.GoFormData);
            outState.PutString(nameof(GoFormData), goFormDataSerialized);
            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            // Restoring needs both saved data and a view model; without either, the fragment keeps
            // its current state.
            if (restoredData == null || ViewModel == null)
            {
                return;
            }

            IMvxJsonConverter mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            if (mvxJsonConverter == null)
            {
                return;
            }
            string goFormDataDeserialized = restoredData.GetString(nameof(GoFormData));

            if(!string.IsNullOrEmpty(goFormDataDeserialized))
            {
                GoFormData goFormData = mvxJsonConverter.DeserializeObject<GoFormData>(goFormDataDeserialized);
                if (goFormData != null)
                {
                    ViewModel.UpdateMetaData(goFormData);
                }
                // The button state is rechecked whenever a non-empty string was saved, even when
                // deserialization yields null and no metadata is applied.
                ViewModel.CheckButtonState();
            }
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // Tells the hosting wizard activity which step view model is now active; any other
            // host activity is not notified.
            if (Activity is GoWizardView goWizardView)
            {
                goWizardView.SubViewModelChanged(ViewModel);
            }

        }

        public override void OnResume()
        {
            base.OnResume();

            if (_contentWrapper != null)
            {
                // Subscribing here and unsubscribing in OnPause keeps exactly one handler attached
                // while resumed, instead of adding another on each resume.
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
            KeyboardUtilities.HideKeyboard((View)sender, RootView.Context);
        }
    }
}
