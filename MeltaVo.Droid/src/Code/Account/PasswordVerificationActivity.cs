/*
 * Runs the password verification screen. OnCreate finds the email and password fields, header,
 * scroll view and login button, styles the window, sets the input types and binds the back button
 * and blocking loader to PasswordVerificationViewModel. Input handlers are attached in OnResume
 * and detached through RemoveEvents in OnPause and Dispose, so they stay paired. A global layout
 * listener watches the keyboard: when it opens over a focused field, the scroll position is saved
 * and the login button is brought into view, and the saved position is restored later.
 */
using System;
using System.Drawing;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Account;
using MeltaVo.Droid.Code.Common;
using AView = Android.Views.View;
using Color = System.Drawing.Color;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MeltaVo.Droid.Code.Account
{
    [Activity(Label = "PasswordVerificationActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden)]
    public class PasswordVerificationActivity : BaseActivity<PasswordVerificationViewModel>
    {
        #region Fields
        /// <summary>
        /// Keyboard visibility from the previous global layout pass; the layout handler only moves
        /// the scroll view while this is false.
        /// </summary>
        private bool _previousKeyboardVisible;
        /// <summary>
        /// ScrollY saved before the login button is brought into view; null means there is no
        /// position waiting to be restored.
        /// </summary>
        private int? _scrollPos;
        private ActionInputFieldWithFeedback _usernameInput;
        private ActionInputFieldWithFeedback _passwordInput;
        private LinearLayout _wrapper;
        private ScrollView _scrollView;
        private PrimaryLargeDefaultButton _loginButton;
        private Header _header;
        private BlockingLoader _blockingLoader;
        private Container _inputContainer;
        #endregion

        #region Override Methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.passwordVerification);

            _usernameInput = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.etEmail);
            _passwordInput = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.etPassword);
            _header = FindViewById<Header>(Resource.Id.header);
            _scrollView = FindViewById<ScrollView>(Resource.Id.scroll_view);
            _wrapper = FindViewById<LinearLayout>(Resource.Id.ll_wrapper);
            _blockingLoader = new BlockingLoader(this);
            _loginButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.primary_large_default_login);
            // The layout listener is attached once here, not in OnResume, so it fires on every
            // layout pass while the activity lives, including passes caused by the keyboard
            // opening.
            if (_scrollView.ViewTreeObserver != null) _scrollView.ViewTreeObserver.GlobalLayout += OnInputFieldsGlobalLayoutChange;
            _inputContainer = FindViewById<Container>(Resource.Id.input_container);

            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are added on each resume and removed in OnPause, so resuming after a pause
            // never subscribes the same handler twice.
            _usernameInput.KeyboardReturnButtonClicked += OnEnter;
            _wrapper.Touch += HideKeyBoard;

            _inputContainer.Click += OnInputContainerClick;
        }

        public override void OnBackPressed()
        {
            // When the header is hidden, back closes this activity together with the activities
            // below it in the task that share its affinity, instead of returning to the previous
            // screen.
            if (ViewModel != null && ViewModel.IsHeaderHidden)
            {
                FinishAffinity();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnPause()
        {
            RemoveEvents();
            base.OnPause();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Managed resources are released only on an explicit dispose; a finalizer-driven call
            // returns after the base cleanup.
            if (!disposing)
                return;

            if (_blockingLoader != null)
            {
                _blockingLoader.Dispose();
                _blockingLoader = null;
            }

            // Removing handlers that OnPause already removed is harmless, because unsubscribing a
            // delegate that is not attached leaves a C# event unchanged.
            RemoveEvents();
        }
        #endregion

        #region Behaviour
        private void SetBehaviour()
        {
            _usernameInput.InputType = InputFieldInputType.EmailAddress;
            _passwordInput.InputType = InputFieldInputType.Password;
        }
        #endregion

        #region Styling
        private void SetStyling()
        {
            _header.BackgroundColor = Color.Transparent;
            _header.NavigationBar.DividerBackgroundColor = Color.Transparent;

            // The status bar takes the page background colour. The insets controller below then
            // chooses dark status bar icons when that colour is light.
            Window?.SetStatusBarColor(ViewModel.PageBackgroundColor.ToNativeColor());

            var windowInsetsControllerCompat = new WindowInsetsControllerCompat(Window, Window?.DecorView.FindViewById(Android.Resource.Id.Content))
            {
                AppearanceLightStatusBars = ColorUtils.IsLightColor(ViewModel.PageBackgroundColor),
            };
        }
        #endregion

        #region Databinding
        private void SetDataBinding()
        {
            var onBackImageButton = _header.NavigationBar.LeftImageButton;

            var set = this.CreateBindingSet<PasswordVerificationActivity, PasswordVerificationViewModel>();

            // Both bindings target Active, one from LoaderTask and one from InitializeTask, so the
            // loader follows whichever task last reported a change to IsNotCompleted.
            set.Bind(_blockingLoader)
                .For(p => p.Active)
                .To(vm => vm.LoaderTask.IsNotCompleted);

            set.Bind(_blockingLoader)
                .For(p => p.Active)
                .To(vm => vm.InitializeTask.IsNotCompleted);

            set.Bind(onBackImageButton)
                .For(p => p.ImageResource)
                .To(vm => vm.ImageResourceBack);

            // The idle and pressed tints both use BackImageButtonColor, so the button's colour
            // does not change while it is pressed.
            set.Bind(onBackImageButton)
               .For(p => p.ImageTintIdle)
               .To(vm => vm.BackImageButtonColor);

            set.Bind(onBackImageButton)
                .For(p => p.ImageTintPressed)
                .To(vm => vm.BackImageButtonColor);

            set.Bind(onBackImageButton)
                .For(vm => vm.ClickCommand)
                .To(vm => vm.BackCommand);

            set.Apply();
        }
        #endregion

        #region Event Handlers
        private void OnEnter(object sender, EventArgs e)
        {
            // Pressing return on the email keyboard moves focus to the password field.
            _passwordInput.RequestFocus();
        }

        private void HideKeyBoard(object sender, AView.TouchEventArgs e)
        {
            if (sender is LinearLayout)
            {
                _passwordInput.ClearFocus();
            }
        }
        #endregion

        #region Methods
        private void RemoveEvents()
        {
            _inputContainer.Click -= OnInputContainerClick;
            _wrapper.Touch -= HideKeyBoard;
            _usernameInput.KeyboardReturnButtonClicked -= OnEnter;
        }

        private void OnInputFieldsGlobalLayoutChange(object sender, EventArgs e)
        {
            // Reads IME visibility from the root window insets of both fields; if either reports
            // the keyboard, it counts as visible.
            bool keyboardVisible = ViewCompat.GetRootWindowInsets(_usernameInput).IsVisible(WindowInsetsCompat.Type.Ime())
                || ViewCompat.GetRootWindowInsets(_passwordInput).IsVisible(WindowInsetsCompat.Type.Ime());

            // Nothing moves while the keyboard was already visible in the previous pass, so
            // repeated layout passes with the keyboard up do not scroll again.
            if (!_previousKeyboardVisible)
            {
                if (CurrentFocus == _usernameInput.EditText || CurrentFocus == _passwordInput.EditText)
                {
                    // Example: ScrollY 120 is saved, and a rectangle as wide as the button and as
                    // tall as its height plus three shadow heights (100 + 3 × 4 = 112 px) is
                    // requested on screen, so that both the button and its shadow show.
                    _scrollPos = _scrollView.ScrollY;
                    Rect rect = new Rect(0, 0, _loginButton.Width, (int)(_loginButton.Height + _loginButton.ShadowHeightIdle * 3));

                    _loginButton.RequestRectangleOnScreen(rect);
                }
                else if (_scrollPos != null && !_previousKeyboardVisible)
                {
                    // When focus has left both fields, the saved position is restored once and
                    // then cleared, so a later layout pass does not scroll back again.
                    _scrollView.ScrollTo(0, _scrollPos.Value);
                    _scrollPos = null;
                }
            }

            _previousKeyboardVisible = keyboardVisible;
        }

        private void OnInputContainerClick(object sender, EventArgs e)
        {
            _passwordInput.ClearFocus();
        }
        #endregion
    }
}
