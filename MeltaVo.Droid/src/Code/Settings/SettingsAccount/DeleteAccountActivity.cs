/*
 * Screen for deleting the account, bound to DeleteAccountViewModel. OnCreate looks up the views,
 * creates a blocking loader and sets up the bindings. Touch, click and keyboard-done handlers are
 * attached on resume and detached on pause, and each of them clears focus from the password field.
 * A global layout listener on the scroll view watches the soft keyboard; when the keyboard opens
 * while the password field has focus, it asks for that field to be scrolled into view. Back
 * presses are ignored while the loader is active.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Settings.SettingsAccount
{
    [Activity(
        Label = nameof(DeleteAccountActivity),
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
    public class DeleteAccountActivity : BaseActivity<DeleteAccountViewModel>
    {
        private BlockingLoader _blockingLoader;
        private ScrollView _scrollView;
        private Container _contentContainer;
        private Header _header;
        private ActionInputFieldWithFeedback _userNameInputField;
        private ActionInputFieldWithFeedback _passwordInputField;
        /// <summary>
        /// Keyboard visibility from the previous layout pass, kept so that only a change from
        /// hidden to shown triggers scrolling.
        /// </summary>
        private bool _previousKeyboardVisible;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_delete_account);
            
            _scrollView = FindViewById<ScrollView>(Resource.Id.scroll_view);
            _contentContainer = FindViewById<Container>(Resource.Id.set_container_wrapper);
            _header = FindViewById<Header>(Resource.Id.header);
            _userNameInputField = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.input_user_name);
            _passwordInputField = FindViewById<ActionInputFieldWithFeedback>(Resource.Id.input_password);

            // Created before SetDataBinding, which binds to it, and disposed in Dispose.
            _blockingLoader = new BlockingLoader(this);
            
            // Registered here and removed in OnDestroy, which ties the subscription to the
            // activity's lifetime.
            if (_scrollView?.ViewTreeObserver != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout += OnInputFieldsGlobalLayoutChange;
            }
            
            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // These handlers are attached only while the activity is in the foreground.
            _contentContainer.Touch += OnContentContainerTouch;
            _contentContainer.Click += OnContentContainerClick;
            _passwordInputField.KeyboardReturnButtonClicked += OnPassThroughObjectClicked;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _contentContainer.Touch -= OnContentContainerTouch;
            _contentContainer.Click -= OnContentContainerClick;
            _passwordInputField.KeyboardReturnButtonClicked -= OnPassThroughObjectClicked;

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

        /// <summary>
        /// The loader is disposed only on managed disposal, and the field is set to null so a
        /// second call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_blockingLoader != null)
                {
                    _blockingLoader.Dispose();
                    _blockingLoader = null;
                }
            }
            
            base.Dispose(disposing);
        }

        private void SetStyling()
        {
            
        }

        private void SetBehaviour()
        {
            _userNameInputField.InteractionState = InputFieldInteractionState.ReadOnlyButtonEnabled;
            _passwordInputField.InputType = InputFieldInputType.Password;
            _passwordInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
        }
        
        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<DeleteAccountActivity, DeleteAccountViewModel>();

            // Both bindings target the loader's Active property, one from LoaderTask and one from
            // InitializeTask, so the loader reflects whichever of the two last reported a change.
            set.Bind(_blockingLoader)
                .For(p => p.Active)
                .To(vm => vm.LoaderTask.IsNotCompleted);
            
            set.Bind(_blockingLoader)
                .For(p => p.Active)
                .To(vm => vm.InitializeTask.IsNotCompleted);
            
            set.Bind(_passwordInputField.FeedbackTextField)
                .For(x => x.TextError)
                .To(vm => vm.PasswordInputFieldErrorText);

            set.Apply();
        }

        private void HideKeyboard()
        {
            // The keyboard is hidden by clearing focus from the password field only; any focus on
            // the user name field is left as it is.
            _passwordInputField.ClearFocus();
        }
        
        private void OnContentContainerTouch(object sender, View.TouchEventArgs e)
        {
            HideKeyboard();
        }

        private void OnContentContainerClick(object sender, EventArgs e)
        {
            HideKeyboard();
        }
        
        private void OnPassThroughObjectClicked(object sender, EventArgs e)
        {
            HideKeyboard();
        }

        private void OnInputFieldsGlobalLayoutChange(object sender, EventArgs e)
        {
            // Reads IME visibility from the root window insets on every layout pass; a reading of
            // false followed by true means the keyboard has just opened.
            bool keyboardIsVisible = ViewCompat.GetRootWindowInsets(_passwordInputField).IsVisible(WindowInsetsCompat.Type.Ime());
            if (keyboardIsVisible && !_previousKeyboardVisible)
            {
                if (CurrentFocus == _passwordInputField.EditText)
                {
                    // The rectangle covers the whole field in its own coordinates, so the scroll
                    // view scrolls until the entire field can be seen.
                    Rect rectangle = new Rect(0, 0, (int)_passwordInputField.Width, _passwordInputField.Height);
                    _passwordInputField.RequestRectangleOnScreen(rectangle);
                }
            }

            _previousKeyboardVisible = keyboardIsVisible;
        }
        
        public override void OnBackPressed()
        {
            // While a blocking task runs, back does nothing.
            if (_blockingLoader.Active) return;
            
            // Without a view model, the default back handling closes the screen; otherwise the
            // view model's BackCommand decides what happens.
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
