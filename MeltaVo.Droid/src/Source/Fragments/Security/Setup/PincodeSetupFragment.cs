/*
 * Hosts the pin-code setup step of the security wizard, where the user enters a pin twice in a
 * DoublePincodeEntryView. Completion events from the entry view move editing on after the first
 * pin and close the keyboard after the second. The view model's ValidationError event marks the
 * pin as bad, resets entry to the first pin and shakes the body text. Layout behaviour depends on
 * the operating company. On SOLNERIA, the body text's vertical position is reported through
 * OnBodyPositionChanged on every global layout. On RALRENOR, the reset view stretches the
 * background image to the scroll view's height. OnDestroyView detaches the handlers attached in
 * OnCreateView.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Helpers;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Security.Setup
{
    /// <summary>
    /// Gives the Android runtime a fixed Java class name for this fragment.
    /// </summary>
    [Register("meltavo.droid.source.fragments.pincode.setup.PincodeSetupFragment")]
    public class PincodeSetupFragment : MvxBaseFragment<PincodeSetupWizardSubViewModel>, IFocussableFragment
    {
        private LinearLayout mWrapper;
        private DoublePincodeEntryView doublePinEntry;
        /// <summary>
        /// Set by OnValidationError and cleared at the end of each second-pin completion, so it
        /// affects only the next SecondPincodeCompleted.
        /// </summary>
        private bool pinWasBad;
        private OperationCompany opco;
        private ScrollView backgroundScrollView;
        private ImageView backgroundView;
        private AppCompatTextView bodyText;
        private ScrollView contentScrollView;
        /// <summary>
        /// Carries the body text's adjusted y coordinate in pixels; it is raised only on SOLNERIA.
        /// </summary>
        public event EventHandler<int> OnBodyPositionChanged;
        public override int LayoutResource => Resource.Layout.FragmentWizardChangePincode;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            opco = CompanyUtils.Current;

            //UX: hide the keyboard on background touch
            mWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.LinearLayoutWrapper);
            doublePinEntry = RootView.FindViewById<DoublePincodeEntryView>(Resource.Id.login_doublepinentry);
            doublePinEntry.FirstPinCompleted += FirstPincodeCompleted;
            doublePinEntry.SecondPinCompleted += SecondPincodeCompleted;
            bodyText = RootView.FindViewById<AppCompatTextView>(Resource.Id.textview_fragment_change_pincode_body);

            backgroundScrollView = RootView.FindViewById<ScrollView>(Resource.Id.backgroundScrollView);
            backgroundScrollView.Enabled = false;

            contentScrollView = RootView.FindViewById<ScrollView>(Resource.Id.contentScrollView);

            // Uses the same view id as bodyText, so both refer to one view.
            AppCompatTextView bodyTextView = RootView.FindViewById<AppCompatTextView>(Resource.Id.textview_fragment_change_pincode_body);
            backgroundView = RootView.FindViewById<ImageView>(Resource.Id.loginbackgroundimage);

            //UX: set bold body text only for change or reset pincode
            if (!ViewModel.isIsAuthenticatedView)
            {
                bodyTextView.SetTypeface(null, TypefaceStyle.Normal);
            }

            mWrapper.Touch += OnBackgroundTouch;

            // RALRENOR-related
            if (this.opco == OperationCompany.RALRENOR)
            {
                bodyTextView.SetTextColor(Android.Graphics.Color.White);
                // Has to happen AFTER the ScrollView has been inflated so that the background image is at least as tall as
                // the ScrolLView (possibly taller)

                if (ViewModel.IsPincodeResetView)
                {
                    backgroundView.SetScaleTypeToTopCrop(Resources);
                    // Only the reset view on RALRENOR subscribes here. OnDestroyView still removes
                    // both layout handlers, because removing one that was never added has no
                    // effect.
                    RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChangedRALRENOR;
                }
            }
            else if (this.opco == OperationCompany.SOLNERIA)
            {
                RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChangedSOLNERIA;
            }

            ViewModel.ValidationError += OnValidationError;

            return RootView;
        }

        private void OnBackgroundTouch(object sender, View.TouchEventArgs e)
        {
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
            imm.HideSoftInputFromWindow(mWrapper.WindowToken, 0);
        }

        private void OnValidationError(object sender, System.EventArgs e)
        {
            this.pinWasBad = true;
            doublePinEntry.ResetToFirstPin();
            AnimationUtilities.DoShakeAnimation(bodyText);
        }

        private void OnGlobalLayoutChangedSOLNERIA(object sender, System.EventArgs e)
        {
            var locationOnScreen = new int[2]; // [x,y]
            bodyText.GetLocationOnScreen(locationOnScreen);

            // Sometimes beyond half way, so check the child (actual content of scrollview)
            int divergeFromHalf = contentScrollView.GetChildAt(0).Height - contentScrollView.Height;
            // Example: body text at y 900, with content 1400 px tall in a 1200 px scroll view,
            // gives 900 - 200 = 700. A child shorter than the scroll view makes the difference
            // negative and raises the value.
            var bodyPosition = locationOnScreen[1] - divergeFromHalf;
            RaiseOnBodyPositionChanged(bodyPosition);
        }

        private void OnGlobalLayoutChangedRALRENOR(object sender, System.EventArgs e)
        {
            // Only ever grows the image: a 1500 px image in an 1800 px scroll view gets a minimum
            // height of 1800, while a taller image is left alone. This runs on every global
            // layout.
            if (backgroundView.MeasuredHeight < backgroundScrollView.MeasuredHeight)
            {
                backgroundView.SetMinimumHeight(backgroundScrollView.MeasuredHeight);
            }
        }

        private void RaiseOnBodyPositionChanged(int position)
        {
            // Null-conditional, so nothing happens when there are no subscribers.
            OnBodyPositionChanged?.Invoke(this, position);
        }

        public void ApplyInitialFocus()
        {
            // Called through IFocussableFragment; it starts editing with both flags true, while
            // FirstPincodeCompleted passes false as the second flag.
            doublePinEntry.RequestEditStart(true, true);
        }
        public void ClearPins()
        {
            doublePinEntry.ClearPins();
        }

        private void FirstPincodeCompleted(object sender, System.EventArgs e)
        {
            doublePinEntry.RequestEditStart(true, false);
        }
        private void SecondPincodeCompleted(object sender, System.EventArgs e)
        {
            // The keyboard is closed only when no validation error was recorded since the previous
            // second-pin completion.
            if (!pinWasBad && doublePinEntry != null)
            {
                doublePinEntry.CloseKeyboard();
            }

            pinWasBad = false;
        }

        public override void OnDestroyView()
        {
            // RootView may be null here, so the layout handlers are detached only when it exists.
            if (RootView != null)
            {
                RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChangedRALRENOR;
                RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChangedSOLNERIA;
            }

            mWrapper.Touch -= OnBackgroundTouch;

            if (ViewModel != null)
            {
                ViewModel.ValidationError -= OnValidationError;
            }

            doublePinEntry.FirstPinCompleted -= FirstPincodeCompleted;
            doublePinEntry.SecondPinCompleted -= SecondPincodeCompleted;

            base.OnDestroyView();
        }
    }
}
