/*
 * Runs the login screen, which has username and password fields, a register button, a forgot-login
 * button and a blocking loader bound to the view model's LoaderTask. OnCreate finds the views,
 * hooks a global-layout listener on the scroll view, then styles, configures and binds them.
 * OnResume and OnPause add and remove the touch and keyboard-return handlers in pairs, and
 * OnDestroy detaches the layout listener. On each layout pass the listener scrolls the register
 * button into view when the keyboard opens. Once the interactions container has a height, it also
 * sizes the gradient container from it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.WeakSubscription;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core;
using MeltaVo.Core.Code.Account;
using MeltaVo.Droid.Code.Common;
using System;
using System.Drawing;
using Color = System.Drawing.Color;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MeltaVo.Droid.Code.Account
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize, Label = "LoginActivity")]
    public class LoginActivity : BaseActivity<LoginViewModel>
    {
        private ActionInputFieldWithFeedback _inputFieldUsername;
        private ActionInputFieldWithFeedback _inputFieldPassword;
        private TitleLTextField _titleLabel;
        private Header _header;
        private BlockingLoader _blockingLoader;
        private PrimaryLargeDefaultButton _registerDoneButton;
        private TertiaryLargeDefaultButton _buttonForgetLogin;
        private Container _containerContent;
        private Container _containerInteractions;
        private Container _gradientContainer;
        private ScrollView _scrollView;
        private ScrollView _scrollViewBackground;
        /// <summary>
        /// Keyboard visibility from the previous layout pass, so the scroll happens only on the
        /// change from hidden to visible, not on every pass while the keyboard stays open.
        /// </summary>
        private bool _previousKeyboardVisible;
        /// <summary>
        /// Interactions container height in pixels, which is 0 until first measured; after that it
        /// is cached and the gradient is never resized again.
        /// </summary>
        private int _interactionsContainerHeight;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.login_activity);

            // Find views
            _blockingLoader = new BlockingLoader(this);
            _header = FindViewById<Header>(Resource.Id.header);
            _inputFieldUsername = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.inputFieldUsername);
            _inputFieldPassword = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.inputFieldPassword);
            _registerDoneButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.buttonRegister);
            _titleLabel = FindViewById<TitleLTextField>(Resource.Id.titleLabel);
            _buttonForgetLogin = FindViewById<TertiaryLargeDefaultButton>(Resource.Id.buttonForgotLogin);
            _containerContent = FindViewById<Container>(Resource.Id.container);
            _gradientContainer = FindViewById<Container>(Resource.Id.gradientContainer);
            _containerInteractions = FindViewById<Container>(Resource.Id.interactionsContainer);
            _scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            _scrollViewBackground = FindViewById<ScrollView>(Resource.Id.scrollViewBackground);
            // GlobalLayout fires after each layout pass, including the resize that AdjustResize
            // causes when the keyboard opens. The handler is removed in OnDestroy.
            _scrollView.ViewTreeObserver.GlobalLayout += OnInputFieldsGlobalLayoutChange;

            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Handlers are added here and removed in OnPause, so each is attached once per resume
            // and none fires while the activity is paused.
            _containerContent.Touch += OnBackgroundTouch;
            _inputFieldUsername.KeyboardReturnButtonClicked += OnUsernameInputReturnButtonClicked;
            _inputFieldPassword.KeyboardReturnButtonClicked += OnPasswordInputReturnButtonClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _containerContent.Touch -= OnBackgroundTouch;
            _inputFieldUsername.KeyboardReturnButtonClicked -= OnUsernameInputReturnButtonClicked;
            _inputFieldPassword.KeyboardReturnButtonClicked -= OnPasswordInputReturnButtonClicked;

            HideKeyboard();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_scrollView?.ViewTreeObserver != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout -= OnInputFieldsGlobalLayoutChange;
            }
        }

        private void SetStyling()
        {
            _header.BackgroundColor = Color.Transparent;
            _header.NavigationBar.DividerBackgroundColor = Color.Transparent;

            if (CompanyUtils.Current != OperationCompany.Yacht)
            {
                _containerInteractions.BackgroundColor = Color.White;
            }

            _containerInteractions.BackgroundColor = new OpcoOverrideColor(ViewModel.PageBackgroundColor,
                Color.Transparent, MileFen.Core.Resources.OpcoColors.PrinoraColors.Grey10);

            MakeStatusBarTransparent();
            var statusBarHeightInDp = ActivityUtils.GetStatusBarHeightInDp();
            // Content starts below the transparent status bar plus a fixed 60; for example, a 24
            // dp status bar gives a top padding of 84.
            _containerContent.PaddingTop = (float)statusBarHeightInDp + 60;
        }

        private void SetBehaviour()
        {
            _inputFieldUsername.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _inputFieldPassword.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;

            // Keeping the keyboard open on return lets the username field's Next move straight
            // into the password field; the password path hides the keyboard explicitly.
            _inputFieldUsername.ShouldHideKeyboard = false;
            _inputFieldPassword.ShouldHideKeyboard = false;

            _inputFieldUsername.InputType = InputFieldInputType.Email;
            _inputFieldPassword.InputType = InputFieldInputType.Password;

            // SetAutofillHints is only available from API 26 (Android O), so older versions skip
            // the password autofill hint.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                _inputFieldPassword.EditText.SetAutofillHints(AndroidX.Core.View.ViewCompat.AutofillHintPassword);
            }

            _scrollViewBackground.Enabled = false;
        }

        private void SetDataBinding()
        {
            var buttonLeft = _header.NavigationBar.LeftImageButton;

            var set = this.CreateBindingSet<LoginActivity, LoginViewModel>();

            // The loader shows while LoaderTask has not completed, and OnBackPressed reads the
            // same Active flag to block back navigation.
            set.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.LoaderTask.IsNotCompleted);

            // Idle and pressed tints are bound to the same colour, so the back arrow keeps its
            // tint when pressed.
            set.Bind(buttonLeft).For(p => p.ImageTintIdle).To(vm => vm.BackButtonColor);
            set.Bind(buttonLeft).For(p => p.ImageTintPressed).To(vm => vm.BackButtonColor);

            set.Apply();
        }

        private void OnBackgroundTouch(object sender, View.TouchEventArgs e)
        {
            HideKeyboard();
        }

        private void OnInputFieldsGlobalLayoutChange(object sender, EventArgs e)
        {
            // The keyboard counts as visible if the IME inset is visible in the root window insets
            // of either field.
            bool keyboardVisible = ViewCompat.GetRootWindowInsets(_inputFieldUsername).IsVisible(WindowInsetsCompat.Type.Ime()) || ViewCompat.GetRootWindowInsets(_inputFieldPassword).IsVisible(WindowInsetsCompat.Type.Ime());

            if (keyboardVisible && !_previousKeyboardVisible)
            {
                // The screen scrolls only when focus is in one of the two fields, so a keyboard
                // opened for any other view is ignored here.
                if (CurrentFocus == _inputFieldUsername.EditText || CurrentFocus == _inputFieldPassword.EditText)
                {
                    // The rectangle is in the button's own coordinates and covers the button plus
                    // twice its height below it, so the scroll view brings the button into view
                    // with room beneath. A 150 px tall button asks for 450 px.
                    Rect visibleRect = new Rect(0, 0, _registerDoneButton.Width, _registerDoneButton.Height * 3);
                    _registerDoneButton.RequestRectangleOnScreen(visibleRect);
                }
            }

            _previousKeyboardVisible = keyboardVisible;

            // Height is read here because it is 0 before the first layout. Once it is non-zero it
            // is cached and the gradient is sized only once.
            if (_interactionsContainerHeight == 0)
            {
                _interactionsContainerHeight = _containerInteractions.Height;

                if (_interactionsContainerHeight != 0)
                {
                    SetHeightLayoutParamsGradientContainer();
                }
            }
        }

        private void SetHeightLayoutParamsGradientContainer()
        {
            // Gradient height is the display height minus the interactions container height, plus
            // a 30 dp overlap converted to pixels. For example, 2400 - 800 + 90 at density 3 gives
            // 1690 px.
            var info = Microsoft.Maui.Devices.DeviceDisplay.MainDisplayInfo;
            var overlap = DimensionUtils.PxFromDp(this, 30);
            _gradientContainer.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)info.Height - _interactionsContainerHeight + (int)overlap);
        }

        private void HideKeyboard()
        {
            // Clearing focus on both fields is the only way the keyboard is dismissed here; no
            // input-method call is made.
            _inputFieldUsername.ClearFocus();
            _inputFieldPassword.ClearFocus();
        }

        private void OnUsernameInputReturnButtonClicked(object sender, EventArgs e)
        {
            _inputFieldPassword.RequestFocus();
        }

        private void OnPasswordInputReturnButtonClicked(object sender, EventArgs e)
        {
            HideKeyboard();
            // If the view model is null, submitting does nothing beyond dropping focus.
            ViewModel?.ProceedCommand?.Execute();
        }

        public override void OnBackPressed()
        {
            // Back is ignored while the blocking loader is active, so it cannot navigate away
            // during a running LoaderTask.
            if (_blockingLoader.Active) return;

            // Without a view model the default back behaviour applies; otherwise the view model
            // handles back through BackCommand.
            if (ViewModel == null)
            {
                base.OnBackPressed();
            }
            else
            {
                ViewModel.BackCommand.Execute();
            }

        }
    }
}
