/*
 * Runs the pincode login screen, where the user unlocks the app with a pincode or, if the view
 * model reports it available, with a fingerprint through the view model's commands. OnCreate looks
 * up the views, styles the page for the current operation company, moves the scroll view's top
 * margin into the wrapper's padding and starts fingerprint authentication. OnResume subscribes to
 * the pin view, view model, button and layout events and either focuses pin entry or restarts
 * fingerprint authentication. OnPause undoes those subscriptions and cancels fingerprint
 * authentication. Keyboard callbacks scroll the content and hide or show the fingerprint row.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.ViewModels.Pincode;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments.Security.Authentication;
using MeltaVo.Droid.Source.Utilities;
using System;

namespace MeltaVo.Droid.Source.Views.Pincode
{
    /// <summary>
    /// Portrait only; StateVisible asks for the soft keyboard on entry, and AdjustPan pans the
    /// window instead of resizing it when the keyboard opens.
    /// </summary>
    [Activity(Label = "Welkom", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateVisible)]
    public class PincodeLoginView : BaseView<PincodeLoginViewModel>
    {
        private NewPincodeEntryView _pincodeView;
        private ImageView _backgroundView;
        /// <summary>
        /// Read once in OnCreate; StyleBackgroundPerOpco and OnGlobalLayoutChanged both compare
        /// against this copy.
        /// </summary>
        private OperationCompany _opco;
        private RelativeLayout _page;
        private LinearLayout _unlockScrollViewWrapper;
        private TertiaryButton _setNewPincodeButton;
        /// <summary>
        /// The tappable action inside the _fingerPrint row, which is the container that gets hidden
        /// or shown.
        /// </summary>
        private TertiaryButton fingerprintButton;
        private LinearLayout _fingerPrint;
        private ScrollView _scrollView;
        private ScrollView _backgroundImageScrollView;
        private AppCompatTextView _bodyText;

        public PincodeLoginView() : base(Resource.Layout.LoginLayout)
        {
        }

        /// <summary>
        /// When the page is created.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _opco = CompanyUtils.Current;
            _page = FindViewById<RelativeLayout>(Resource.Id.login_page);
            // The background scroll view is only a frame for the image; OnGlobalLayoutChanged uses
            // its measured height to size the image.
            _backgroundImageScrollView = FindViewById<ScrollView>(Resource.Id.login_backgroundImageScrollView);
            _backgroundImageScrollView.Enabled = false; //Stop user from being able to scroll the background.

            _pincodeView = FindViewById<NewPincodeEntryView>(Resource.Id.login_pincode);
            _backgroundView = FindViewById<ImageView>(Resource.Id.login_image);
            _bodyText = FindViewById<AppCompatTextView>(Resource.Id.login_description);
            _unlockScrollViewWrapper = FindViewById<LinearLayout>(Resource.Id.login_scrollViewWrapper);
            SetViewToDetectKeyboardChanges(_unlockScrollViewWrapper);

            _setNewPincodeButton = FindViewById<TertiaryButton>(Resource.Id.login_setNewPincode);

            _fingerPrint = FindViewById<LinearLayout>(Resource.Id.loginFingerPrintButton);
            fingerprintButton = FindViewById<TertiaryButton>((Resource.Id.loginFingerPrintAction));

            // Runs after _page is found, because it sets padding and background colour on that
            // view.
            StyleBackgroundPerOpco();

            _scrollView = FindViewById<ScrollView>(Resource.Id.login_scrollView);

            // Ensure topmargin is 0 so that the login content does not go overlap the background image
            RelativeLayout.LayoutParams scrollViewLayoutParams = _scrollView.LayoutParameters as RelativeLayout.LayoutParams;
            if (scrollViewLayoutParams != null)
            {
                // The margin becomes padding inside the scroll view, so a top margin of 24 leaves
                // the content starting 24 down but scrollable, with the scroll view itself
                // starting at 0.
                int currentTopMargin = scrollViewLayoutParams.TopMargin;
                scrollViewLayoutParams.TopMargin = 0;
                _scrollView.LayoutParameters = scrollViewLayoutParams;
                _unlockScrollViewWrapper.SetPadding(
                    _unlockScrollViewWrapper.PaddingLeft,
                    currentTopMargin,
                    _unlockScrollViewWrapper.PaddingRight,
                    _unlockScrollViewWrapper.PaddingBottom
                    );
            }

            FingerprintAuthenticationDialog.ViewModel = ViewModel; // For some reason this has to be set here, else we cancel the view-model authentication 
                                                                   // if navigated from view to view

            RunOnUiThread(async () => {
                // Automatic starts pass false, while a tap on the fingerprint button passes true.
                await ViewModel.AuthenticateWithFingerprintCommand.ExecuteAsync(false);
            });
        }

        /// <summary>
        /// When the page becomes visible.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing before any authentication starts ensures that a validation error or a
            // cancellation raised by it reaches OnPinCleared.
            AttachEventHandlers();

            if (!ViewModel.IsFingerprintAvailable)
            {
                TryStartEditingAutomatically();
            }
            else
            {
                RunOnUiThread(async () => {
                    await ViewModel.AuthenticateWithFingerprintCommand.ExecuteAsync(false);
                });
            }
        }

        /// <summary>
        /// When the page becomes invisible, for example when another activity has taken focus.
        /// </summary>
        protected override void OnPause()
        {
            // Handlers go first and authentication is cancelled, so no events reach this activity
            // while it is hidden; the null-conditionals skip the cancel when the view model or
            // command is null.
            DetachEventHandlers();
            ViewModel?.CancelAuthenticateWithFingerprintCommand?.Execute(null);
            base.OnPause();
        }

        /// <summary>
        /// When hardware back button is pressed.
        /// </summary>
        public override void OnBackPressed()
        {
            // The back button ends the app's own process instead of returning to a previous
            // activity.
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// When the fingerprint button is clicked.
        /// </summary>
        private async void OnFingerprintButtonClicked(object sender, EventArgs e)
        {
            await ViewModel.AuthenticateWithFingerprintCommand.ExecuteAsync(true);
        }

        /// <summary>
        /// When the pincode is reset by the user.
        /// </summary>
        private void OnPincodeReset(object sender, EventArgs e)
        {
            // Raised by the view model when the pincode is reset; clears the digits typed so far.
            _pincodeView?.ClearPin();
        }

        /// <summary>
        /// When global layout changes.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (_opco == OperationCompany.Montreal)
            {
                // The image is only ever grown: an image measured at 800 px in a 1000 px scroll
                // view gets a minimum height of 1000, while a taller image is left as is.
                if (_backgroundView.MeasuredHeight < _backgroundImageScrollView.MeasuredHeight)
                {
                    _backgroundView.SetMinimumHeight(_backgroundImageScrollView.MeasuredHeight);
                }
            }
        }

        public override void OnKeyboardShown()
        {
            base.OnKeyboardShown();

            // A 48 px button plus 60 scaled by density 2.0 gives a scroll target of 48 + 120 = 168
            // px.
            int pixels = _setNewPincodeButton.Height + PixelsToDPI(60);
            _scrollView.SmoothScrollTo(0, pixels);

            // The row stays hidden until OnKeyboardHidden, which restores it only when fingerprint
            // is available.
            _fingerPrint.Visibility = ViewStates.Gone;
        }

        public override void OnKeyboardHidden()
        {
            base.OnKeyboardHidden();

            if (ViewModel.IsFingerprintAvailable)
            {
                _fingerPrint.Visibility = ViewStates.Visible;
            }
        }

        private int PixelsToDPI(int pixels)
        {
            float density = Resources.DisplayMetrics.Density;
            // Multiplies by the display density and truncates, so 60 at density 2.0 gives 120 and
            // 60 at 1.5 gives 90.
            return (int)(pixels * density);
        }

        private void StyleBackgroundPerOpco()
        {
            if (_opco == OperationCompany.Montreal)
            {
            }
            else
            {
                // Other companies get the theme's primary surface colour and lose the page's top
                // padding.
                var color = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.colorPrimarySurface);
                _page.SetPadding(_page.PaddingLeft, 0, _page.PaddingRight, _page.PaddingBottom);
                _page.SetBackgroundColor(color);
            }
        }

        /// <summary>
        /// Shared by ValidationError and FingerprintAuthenticationCancelled; it refocuses pin entry
        /// and shakes the description only while the fingerprint row is gone, as it is when the
        /// keyboard is up.
        /// </summary>
        private void OnPinCleared(object sender, EventArgs e)
        {
            TryStartEditingAutomatically();
            if (_fingerPrint.Visibility == ViewStates.Gone)
            {
                AnimationUtilities.DoShakeAnimation(_bodyText);
            }
        }

        private void OnFingerprintMatch(object sender, EventArgs e)
        {

        }

        protected override bool IsSecured
        {
            get { return false; }
        }

        private void TryStartEditingAutomatically()
        {
            if (_pincodeView != null)
            {
                // The 100 ms delay is posted on the pin view's own message queue, so the edit
                // request runs after the current layout pass.
                _pincodeView.PostDelayed(() => _pincodeView.RequestEditStart(true), 100);
            }
        }

        protected override bool AskToCloseOnBackPress
        {
            get { return false; }
        }

        /// <summary>
        /// When the pincode was changed.
        /// </summary>
        private void OnPincodeChanged(object sender, PincodeEntryView.PinChangedEventArgs e)
        {
            // Any change to the pin, including clearing it, removes the messages currently shown.
            RemoveAllMessagesIfAny();
        }

        /// <summary>
        /// To be called when view is visible.
        /// </summary>
        private void AttachEventHandlers()
        {
            // Each subscription here has a matching removal in DetachEventHandlers; because
            // OnResume and OnPause call them in pairs, handlers never stack up across repeated
            // resumes.
            _pincodeView.PinChanged += OnPincodeChanged;
            ViewModel.ValidationError += OnPinCleared;
            ViewModel.FingerprintAuthenticationCancelled += OnPinCleared;
            ViewModel.OnFingerprintMatch += OnFingerprintMatch;
            ViewModel.OnPincodeReset += OnPincodeReset;

            fingerprintButton.Click += OnFingerprintButtonClicked;
            _page.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }

        /// <summary>
        /// To be called when view is invisible.
        /// </summary>
        private void DetachEventHandlers()
        {
            _pincodeView.PinChanged -= OnPincodeChanged;
            ViewModel.ValidationError -= OnPinCleared;
            ViewModel.FingerprintAuthenticationCancelled -= OnPinCleared;
            ViewModel.OnFingerprintMatch -= OnFingerprintMatch;
            ViewModel.OnPincodeReset -= OnPincodeReset;
            fingerprintButton.Click -= OnFingerprintButtonClicked;
            // Of the views used here, only _page is checked for null before its tree observer is
            // touched.
            if (_page != null)
            {
                _page.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
        }
    }
}
