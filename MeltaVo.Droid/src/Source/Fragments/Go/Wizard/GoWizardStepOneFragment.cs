/*
 * Shows the first wizard step: an illustration and a yes/no radio pair. A click on either button
 * sets the view model's UserWantsToDoFlexibleJobs and enables the next button. SetStyling tints
 * both buttons with a two-state color list. On save, the buttons' checked states and the two view
 * model flags are written to the bundle; on recreation, RestoreInstanceState rechecks the saved
 * button and reapplies the saved flags. Click handlers are attached only while the fragment is
 * resumed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go.Wizard;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Views.Go;
using AndroidX.Core.Content;
using AndroidX.Core.Widget;
using MvvmCross.Base;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class GoWizardStepOneFragment : MvxBaseFragment<GoWizardStepOneSubViewModel>
    {
        /// <summary>
        /// Bundle keys for each radio button's checked state; the two view model flags are stored
        /// under their property names instead.
        /// </summary>
        private const string _keyOptionYesChecked = "OptionYesChecked";
        private const string _keyOptionNoChecked = "OptionNoChecked";
        private RadioButton _radioButtonYes;
        private RadioButton _radioButtonNo;

        public override int LayoutResource => Resource.Layout.fragment_go_wizard_step_one;

        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            MileFen.Droid.Source.Atoms.ImageViews.ImageView imageView = RootView.FindViewById<MileFen.Droid.Source.Atoms.ImageViews.ImageView>(Resource.Id.go_wizard_step_one_icon);
            imageView.SetImageFromDrawable(Activity, Resource.Drawable.onboarding_unprotected_workers);

            _radioButtonYes = RootView.FindViewById<RadioButton>(Resource.Id.radio_button_yes);
            _radioButtonNo = RootView.FindViewById<RadioButton>(Resource.Id.radio_button_no);

            // Styling runs after both radio buttons have been found, because SetStyling tints
            // those fields directly.
            SetStyling();

            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Each checked state is written only when its button was found in the layout.
            if (_radioButtonYes != null)
            {
                outState.PutBoolean(_keyOptionYesChecked, _radioButtonYes.Checked);
            }

            if (_radioButtonNo != null)
            {
                outState.PutBoolean(_keyOptionNoChecked, _radioButtonNo.Checked);
            }

            outState.PutBoolean(nameof(ViewModel.UserWantsToDoFlexibleJobs), ViewModel.UserWantsToDoFlexibleJobs);
            outState.PutBoolean(nameof(ViewModel.ButtonEnabled), ViewModel.ButtonEnabled);

            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData == null || ViewModel == null)
            {
                return;
            }

            // Restoring stops here when no IMvxJsonConverter can be resolved, leaving the buttons
            // and flags as they are.
            IMvxJsonConverter mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            if (mvxJsonConverter == null)
            {
                return;
            }

            bool yesOptionChecked = restoredData.GetBoolean(_keyOptionYesChecked);
            bool noOptionChecked = restoredData.GetBoolean(_keyOptionNoChecked);

            // Yes is checked first, so if both saved keys read true, only the Yes button is
            // rechecked.
            if (yesOptionChecked)
            {
                _radioButtonYes.Checked = true;
                ViewModel.UserWantsToDoFlexibleJobs = true; // so we can restore data even when the nextButton got disabled by another event
                ViewModel.ButtonEnabled = true; // so we can restore data even when the nextButton got disabled by another event
            }
            else if (noOptionChecked)
            {
                _radioButtonNo.Checked = true;
                ViewModel.UserWantsToDoFlexibleJobs = true; // so we can restore data even when the nextButton got disabled by another event
                ViewModel.ButtonEnabled = true; // so we can restore data even when the nextButton got disabled by another event
            }

            // These saved values are applied after the branch above, so they decide the final
            // state; for example, a saved No choice ends with UserWantsToDoFlexibleJobs false and
            // ButtonEnabled true.
            ViewModel.UserWantsToDoFlexibleJobs = restoredData.GetBoolean(nameof(ViewModel.UserWantsToDoFlexibleJobs));
            ViewModel.ButtonEnabled = restoredData.GetBoolean(nameof(ViewModel.ButtonEnabled));
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (Activity is GoWizardView goWizardView)
            {
                goWizardView.SubViewModelChanged(ViewModel);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Handlers are added on resume and removed on pause, so each click is handled once and
            // no clicks are handled while paused.
            _radioButtonYes.Click += OnRadioButtonClicked;
            _radioButtonNo.Click += OnRadioButtonClicked;
        }

        public override void OnPause()
        {
            base.OnPause();

            _radioButtonYes.Click -= OnRadioButtonClicked;
            _radioButtonNo.Click -= OnRadioButtonClicked;
        }

        private void SetStyling()
        {
            var uncheckedColor = new Color(ContextCompat.GetColor(Activity, Resource.Color.rbc_border_color));
            var checkedColor = ThemeUtilities.ObtainThemeColor(Activity, Resource.Attribute.colorAccentSecondary);
            // The first state set matches an unchecked button through the negated StateChecked
            // attribute and gets the border color; the second matches a checked button and gets
            // the theme's secondary accent.
            var colors = new ColorStateList
            (
                new[] { new int[] { -global::Android.Resource.Attribute.StateChecked }, new int[] { global::Android.Resource.Attribute.StateChecked } },
                new[] { (int)uncheckedColor, (int)checkedColor }
            );

            // CompoundButtonCompat applies the tint through the AndroidX compatibility layer, so
            // it also works on platform versions without native button tinting.
            CompoundButtonCompat.SetButtonTintList(_radioButtonYes, colors);
            CompoundButtonCompat.SetButtonTintList(_radioButtonNo, colors);
        }

        private void OnRadioButtonClicked(object sender, EventArgs e)
        {
            // The sender is compared by reference to the two stored buttons; whichever one was
            // clicked, the next button is enabled afterwards.
            if (sender == _radioButtonYes)
            {
                ViewModel.UserWantsToDoFlexibleJobs = true;
            }
            else if (sender == _radioButtonNo)
            {
                ViewModel.UserWantsToDoFlexibleJobs = false;
            }

            ViewModel.ButtonEnabled = true;
        }
    }
}
