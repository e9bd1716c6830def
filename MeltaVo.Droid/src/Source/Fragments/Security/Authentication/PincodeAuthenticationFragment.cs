/*
 * Runs the pincode unlock screen: it finds the pin entry view, scroll views and texts, forwards
 * each pin change from the entry view to its own OnPincodeValueChanged event, and shakes the body
 * text when the view model reports a validation error. When the keyboard appears it scrolls
 * unlockScrollView so the set-new-pincode button stays visible. Handlers attached in OnCreateView
 * are detached in OnDestroyView, so the lookups and subscriptions exist only between those two
 * calls.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.Security.Authentication;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Security.Authentication
{
    [Register("meltavo.droid.source.fragments.security.authentication.PincodeAuthenticationFragment")]
    public class PincodeAuthenticationFragment : MvxBaseFragment<PincodeAuthenticationSubViewModel>, IFocussableFragment
    {
        private NewPincodeEntryView _pincodeView;
        
        private OperationCompany _opco;

        private TertiaryButton _setNewPincodeButton;

        private LinearLayout _unlockScrollViewWrapper;

        private ScrollView _scrollView;

        private AppCompatTextView _bodyText;

        public override int LayoutResource => Resource.Layout.fragment_authentication_pincode;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call runs first because every lookup below reads RootView.
            base.OnCreateView(inflater, container, savedInstanceState);

            _opco = CompanyUtils.Current;

            ScrollView scrollView = RootView.FindViewById<ScrollView>(Resource.Id.scrollView);
            // The outer scroll view is disabled; scrolling to move content above the keyboard is
            // done on unlockScrollView.
            scrollView.Enabled = false;

            _pincodeView = RootView.FindViewById<NewPincodeEntryView>(Resource.Id.pincodeView);
            // The entry view is the only source of pin input; its changes reach listeners through
            // OnPinValueChanged.
            _pincodeView.PinChanged += OnPinValueChanged;

            _scrollView = RootView.FindViewById<ScrollView>(Resource.Id.unlockScrollView);

            _bodyText = RootView.FindViewById<AppCompatTextView>(Resource.Id.Body);

            _setNewPincodeButton = RootView.FindViewById<TertiaryButton>(Resource.Id.setNewPincodeButton);
            _unlockScrollViewWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.unlockScrollViewWrapper);
            SetViewToDetectKeyboardChanges(_unlockScrollViewWrapper);

            // Subscribed here and removed in OnDestroyView, so each view instance holds exactly
            // one subscription.
            ViewModel.ValidationError += OnValidationError;

            return RootView;
        }

        private void OnValidationError(object sender, EventArgs e)
        {
            AnimationUtilities.DoShakeAnimation(_bodyText);
        }

        public override void OnKeyboardShown()
        {
            base.OnKeyboardShown();

            // Scroll down so we keep the button above the keyboard.
            var scrollY = _setNewPincodeButton.Height + PixelsToDPI(60);
            // Example: a 120 px button at density 2 scrolls to 240 px, which is 120 plus 60 dp
            // converted to 120 px.
            _scrollView.ScrollTo(0, scrollY);
        }

        /// <summary>
        /// Multiplies a dp value by the screen density to get pixels. Example: 60 at density 1.5
        /// gives 90.
        /// </summary>
        private int PixelsToDPI(int pixels) 
        {
            float scale = Resources.DisplayMetrics.Density;
            return (int) (pixels * scale);
        }


        private void OnPinValueChanged(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            RaisePinValueChanged(e.Pin);
        }

        /// <summary>
        /// Wraps the raw pin string in PincodeValueInputChangedEventArgs so listeners can check
        /// HasValue instead of testing the string.
        /// </summary>
        private void RaisePinValueChanged(string newVal)
        {
            // With no subscribers the change is dropped.
            OnPincodeValueChanged?.Invoke(this, new PincodeValueInputChangedEventArgs(newVal));
        }

        public event EventHandler<PincodeValueInputChangedEventArgs> OnPincodeValueChanged;

        public override void OnDestroyView()
        {
            // The null check lets teardown go on without a view model; the pin handler is still
            // removed below.
            if (ViewModel != null)
            {
                ViewModel.ValidationError -= OnValidationError;
            }
            // _pincodeView is set only in OnCreateView, so this assumes the view was created.
            _pincodeView.PinChanged -= OnPinValueChanged;
            
            base.OnDestroyView();
        }

        /// <summary>
        /// Uses _pincodeView, so it works only after OnCreateView and before OnDestroyView.
        /// </summary>
        public void ApplyInitialFocus() => _pincodeView.RequestEditStart(showKeyboard: true);
    }

    /// <summary>
    /// Both values are fixed in the constructor and cannot be changed afterwards.
    /// </summary>
    public class PincodeValueInputChangedEventArgs 
    {
        public PincodeValueInputChangedEventArgs(string newPinValue)
        {
            Value = newPinValue;
            // Null and empty strings both give HasValue false.
            HasValue = !String.IsNullOrEmpty(Value);
        }

        public bool HasValue { get; private set; }

        public string Value { get; private set; }
    }
}
