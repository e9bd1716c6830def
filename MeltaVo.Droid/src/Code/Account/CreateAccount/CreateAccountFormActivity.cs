/*
 * Runs the account-creation form screen: it inflates the layout, sets up the email, password and
 * repeat-password fields, and binds their error texts, the back button and a blocking loader to
 * CreateAccountFormViewModel. The keyboard's Next key moves focus down the fields, and its Go key
 * on the last field runs the view model's create command. Tapping empty space hides the keyboard.
 * While the screen is resumed, the view model holds three delegates that scroll a field's error
 * into view. For email and password, the scroll position is stored and only applied once the
 * blocking loader loses focus. Every subscription made in OnResume is undone in OnPause.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Account.CreateAccount
{
    /// <summary>
    /// AdjustResize shrinks the window when the keyboard opens, which lets the scroll view reach
    /// fields hidden behind it and triggers the global layout pass that
    /// OnRepeatPasswordInputFieldGlobalLayoutChange watches.
    /// </summary>
    [Activity(
        Label = "Create Account Form",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class CreateAccountFormActivity : BaseActivity<CreateAccountFormViewModel>
    {
        /// <summary>
        /// Views are looked up once in OnCreate; later methods use them without null checks.
        /// </summary>
        private InputFieldWithFeedback _emailAddressInputField;
        private ActionInputFieldWithCriteriaWithFeedback _passwordInputField;
        private ActionInputFieldWithFeedback _repeatPasswordInputField;
        private Container _scrollViewRootView;
        private BlockingLoader _blockingLoader;
        private Header _header;
        private ScrollView _scrollView;

        /// <summary>
        /// The titles' Top values are the scroll targets for the error delegates, and the create
        /// button sizes the rectangle brought on screen when the keyboard opens.
        /// </summary>
        private BodyMTextField _emailAddressTitle;
        private BodyMTextField _passwordTitle;
        private BodyMTextField _repeatPasswordTitle;
        private PrimaryLargeDefaultButton _createButton;
        
        /// <summary>
        /// Keyboard visibility from the previous layout pass, so that only a change from hidden to
        /// visible moves the create button into view.
        /// </summary>
        private bool _previousKeyboardVisible;
        /// <summary>
        /// Y offset stored by the email or password delegate and applied in
        /// OnBlockingLoaderFocusChange.
        /// </summary>
        private int _newScrollPosition;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.create_account_form_layout);
            // These lookups must come before SetBehaviour and SetDataBinding, which dereference
            // the fields.
            _emailAddressInputField = FindViewById<InputFieldWithFeedback>(Resource.Id.emailAddressInputField);
            _passwordInputField = FindViewById<ActionInputFieldWithCriteriaWithFeedback>(Resource.Id.passwordInputField);
            _repeatPasswordInputField = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.repeatPasswordInputField);
            _scrollViewRootView = FindViewById<Container>(Resource.Id.scrollViewRootView);
            _header = FindViewById<Header>(Resource.Id.header);
            _scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            _emailAddressTitle = FindViewById<BodyMTextField>(Resource.Id.emailAddressTitle);
            _passwordTitle = FindViewById<BodyMTextField>(Resource.Id.passwordTitle);
            _repeatPasswordTitle = FindViewById<BodyMTextField>(Resource.Id.repeatPasswordTitle);
            _createButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.createButton);
            
            // The loader is created in code with this activity, not found in the layout.
            _blockingLoader = new BlockingLoader(this);
            
            SetBehaviour();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            // The view model holds these delegates only while the screen is resumed; OnPause sets
            // them to null.
            ViewModel.ScrollToEmailAddressInputFieldToSeeError = ScrollToEmailAddressInputField;
            ViewModel.ScrollToPasswordInputFieldToSeeError = ScrollToPasswordInputField;
            ViewModel.ScrollToRepeatPasswordInputFieldToSeeError = ScrollToRepeatPasswordInputField;
            
            // Each += here has a matching -= in OnPause; without it, every resume would add
            // another copy of each handler.
            _scrollViewRootView.Click += OnScrollViewRootViewClick;
            _scrollViewRootView.FocusChange += OnScrollViewRootViewFocusChange;
            
            _emailAddressInputField.KeyboardReturnButtonClicked += OnEmailAddressInputFieldKeyboardReturnButtonClicked;
            _passwordInputField.KeyboardReturnButtonClicked += OnPasswordInputFieldKeyboardReturnButtonClicked;
            _repeatPasswordInputField.KeyboardReturnButtonClicked += OnRepeatPasswordInputFieldKeyboardReturnButtonClicked;
            
            _scrollView.ViewTreeObserver.GlobalLayout += OnRepeatPasswordInputFieldGlobalLayoutChange;
        }

        protected override void OnPause()
        {
            base.OnPause();
            
            ViewModel.ScrollToEmailAddressInputFieldToSeeError = null;
            ViewModel.ScrollToPasswordInputFieldToSeeError = null;
            ViewModel.ScrollToRepeatPasswordInputFieldToSeeError = null;
            
            _scrollViewRootView.Click -= OnScrollViewRootViewClick;
            _scrollViewRootView.FocusChange -= OnScrollViewRootViewFocusChange;
            
            _emailAddressInputField.KeyboardReturnButtonClicked -= OnEmailAddressInputFieldKeyboardReturnButtonClicked;
            _passwordInputField.KeyboardReturnButtonClicked -= OnPasswordInputFieldKeyboardReturnButtonClicked;
            _repeatPasswordInputField.KeyboardReturnButtonClicked -= OnRepeatPasswordInputFieldKeyboardReturnButtonClicked;

            // This also drops a deferred scroll still waiting on the loader, and OnResume does not
            // add it back.
            _blockingLoader.FocusChange -= OnBlockingLoaderFocusChange;

            _scrollView.ViewTreeObserver.GlobalLayout -= OnRepeatPasswordInputFieldGlobalLayoutChange;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Repeats the OnPause removal, guarded against a null scroll view or observer.
            if (_scrollView?.ViewTreeObserver != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout -= OnRepeatPasswordInputFieldGlobalLayoutChange;
            }
        }

        private void SetBehaviour()
        {
            // With Next on the first two fields, Go on the last, and the keyboard kept open, the
            // user can step through the form and submit without leaving the keyboard.
            _emailAddressInputField.InputType = InputFieldInputType.Email;
            _emailAddressInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _emailAddressInputField.ShouldHideKeyboard = false;
            
            _passwordInputField.InputType = InputFieldInputType.Password;
            _passwordInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
            _passwordInputField.ShouldHideKeyboard = false;
            
            _repeatPasswordInputField.InputType = InputFieldInputType.Password;
            _repeatPasswordInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Go;
            _repeatPasswordInputField.ShouldHideKeyboard = false;
            
            // A root that is focusable in touch mode can take focus from the text fields on a tap
            // in empty space, and OnScrollViewRootViewFocusChange answers that by hiding the
            // keyboard.
            _scrollViewRootView.Focusable = true;
            _scrollViewRootView.FocusableInTouchMode = true;
            _scrollViewRootView.Clickable = true;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<CreateAccountFormActivity, CreateAccountFormViewModel>();

            bindingSet.Bind(_header.NavigationLeftImageButton).For(x => x.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(x => x.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            // Each field's feedback error text follows its own view-model string.
            bindingSet.Bind(_emailAddressInputField.FeedbackTextField).For(x => x.TextError).To(vm => vm.EmailAddressInputFieldFeedbackTextErrorText);
            bindingSet.Bind(_passwordInputField.FeedbackTextField).For(x => x.TextError).To(vm => vm.PasswordInputFieldFeedbackTextErrorText);
            bindingSet.Bind(_repeatPasswordInputField.FeedbackTextField).For(x => x.TextError).To(vm => vm.RepeatPasswordInputFieldFeedbackTextErrorText);
            
            // Active is bound to the not-completed state of both the account-creation task and the
            // initialization task.
            bindingSet.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.CreateAccountNotifyTask.IsNotCompleted);
            bindingSet.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.InitializeTask.IsNotCompleted);
            
            // None of the bindings above take effect until Apply is called.
            bindingSet.Apply();
        }

        private void OnScrollViewRootViewClick(object sender, EventArgs e)
        {
            _scrollViewRootView.ClearFocus();
        }

        private void OnScrollViewRootViewFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                // Runs only when the root gains focus, using the root's window token to close the
                // keyboard.
                var imm = (Android.Views.InputMethods.InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(_scrollViewRootView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }

        private void OnEmailAddressInputFieldKeyboardReturnButtonClicked(object sender, EventArgs e)
        {
            // Return on email moves to password, and return on password moves to repeat password.
            _passwordInputField.RequestFocus();
        }

        private void OnPasswordInputFieldKeyboardReturnButtonClicked(object sender, EventArgs e)
        {
            _repeatPasswordInputField.RequestFocus();
        }

        private async void OnRepeatPasswordInputFieldKeyboardReturnButtonClicked(object sender, EventArgs e)
        {
            // The keyboard Go key follows the same enabled rule as the create button.
            if (!ViewModel.CreateAccountButtonDisabled)
            {
                await ViewModel.CreateAccountButtonCommand?.ExecuteAsync();
            }
        }

        private void OnBlockingLoaderFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Acts only when the loader loses focus.
            if (!e.HasFocus)
            {
                // Removing itself first makes this a one-shot handler, so later focus changes of
                // the loader do not scroll again.
                _blockingLoader.FocusChange -= OnBlockingLoaderFocusChange;
                
                // Applies the position stored by ScrollToEmailAddressInputField or
                // ScrollToPasswordInputField.
                _scrollView.ScrollTo(0, _newScrollPosition);
                Task.Run(async () =>
                {
                    // The fields stay non-focusable for 100 ms after the scroll, so neither can
                    // take focus and move the view while the scroll lands; the flags are restored
                    // on the UI thread.
                    await Task.Delay(TimeSpan.FromMilliseconds(100));
                    RunOnUiThread(() =>
                    {
                        _emailAddressInputField.IsFocusable = true;
                        _passwordInputField.IsFocusable = true;
                    });
                });
            }
        }

        private void OnRepeatPasswordInputFieldGlobalLayoutChange(object sender, EventArgs e)
        {
            // Reads whether the input-method inset is visible from the repeat field's root window
            // insets.
            var keyboardVisible = ViewCompat.GetRootWindowInsets(_repeatPasswordInputField).IsVisible(WindowInsetsCompat.Type.Ime());
            
            if (keyboardVisible && !_previousKeyboardVisible)
            {
                // Acts only on a hidden-to-visible change, and only while the repeat-password edit
                // text has focus.
                if (CurrentFocus == _repeatPasswordInputField.EditText)
                {
                    // The rectangle is in the button's own coordinates, starting at its top: with
                    // a 48 px button it is 144 px tall, so the button and two more button-heights
                    // below it are asked onto the screen.
                    var rect = new Rect(0, 0, (int)_repeatPasswordInputField.Width, (_createButton.Height * 3));
                    _createButton.RequestRectangleOnScreen(rect);
                }
            }
            // Updated on every pass, so the next change is measured against the current state.
            _previousKeyboardVisible = keyboardVisible;
        }

        private System.Threading.Tasks.Task ScrollToEmailAddressInputField()
        {
            // The scroll is not done here: the target is stored and the field made non-focusable
            // until OnBlockingLoaderFocusChange applies it.
            _newScrollPosition = _emailAddressTitle.Top;
            _emailAddressInputField.IsFocusable = false;
            
            // Removing before adding keeps exactly one subscription, even if both delegates run
            // before the loader loses focus.
            _blockingLoader.FocusChange -= OnBlockingLoaderFocusChange;
            _blockingLoader.FocusChange += OnBlockingLoaderFocusChange;
            
            // All work is synchronous, so an already-completed task is returned.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private System.Threading.Tasks.Task ScrollToPasswordInputField()
        {
            _newScrollPosition = _passwordTitle.Top;
            _passwordInputField.IsFocusable = false;
            
            _blockingLoader.FocusChange -= OnBlockingLoaderFocusChange;
            _blockingLoader.FocusChange += OnBlockingLoaderFocusChange;
            
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private System.Threading.Tasks.Task ScrollToRepeatPasswordInputField()
        {
            // Unlike the other two delegates, this one scrolls at once and leaves the field
            // focusable.
            _scrollView.ScrollTo(0, _repeatPasswordTitle.Top);
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
