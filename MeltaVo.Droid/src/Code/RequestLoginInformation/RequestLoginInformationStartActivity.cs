/*
 * Runs a screen where a user asks for login information by entering either a username or an email
 * address, each with its own request button. OnCreate looks up the views, hooks click and layout
 * handlers, then runs styling, behaviour and binding setup in that order, and OnDestroy unhooks
 * the same handlers. Taps outside the inputs drop focus and hide the keyboard. A global-layout
 * handler watches for the keyboard opening and scrolls the focused field's request button into
 * view. A blocking loader covers the screen while the view model's request task runs.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Core.Code.RequestLoginInformation;
using MeltaVo.Droid.Source.Utilities;
using System;
using Android.Content;

namespace MeltaVo.Droid.Code.RequestLoginInformation
{
    [Activity(Label = "Request Login Information Start", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RequestLoginInformationStartActivity : BaseActivity<RequestLoginInformationStartViewModel>
    {
        private InputFieldWithFeedback _usernameInputField;
        private InputFieldWithFeedback _emailAddressInputField;
        private PrimaryLargeDefaultButton _usernameRequestButton;
        private SecondaryLargeDefaultButton _loginOtherButton;
        private PrimaryLargeDefaultButton _emailAddressRequestButton;
        private ScrollView _scrollView;
        private Header _header;
        private RelativeLayout _rootView;
        private Container _scrollViewRootView;
        private BlockingLoader _blockingLoader;

        /// <summary>
        /// Keyboard visibility seen on the previous layout pass. It lets
        /// OnInputFieldsGlobalLayoutChange act only when the keyboard goes from hidden to shown.
        /// </summary>
        private bool _previousKeyboardVisible;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RequestLoginInformationStartActivity);
            _header = FindViewById<Header>(Resource.Id.request_login_information_header);
            _usernameInputField = FindViewById<InputFieldWithFeedback>(Resource.Id.it_username_request);
            // Only the username field gets the ActionNext return key; the email field keeps its
            // default.
            _usernameInputField.KeyboardReturnButtonType = KeyboardReturnButtonType.ActionNext;
            _emailAddressInputField = FindViewById<InputFieldWithFeedback>(Resource.Id.it_request_email_address);
            _usernameRequestButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.bt_request_username);
            _emailAddressRequestButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.bt_request_email_address);
            _scrollView = FindViewById<ScrollView>(Resource.Id.username_request_scrollview);
            _rootView = FindViewById<RelativeLayout>(Resource.Id.username_request_layout);
            _scrollViewRootView = FindViewById<Container>(Resource.Id.username_request_root_container);
            _blockingLoader = new BlockingLoader(this);

            _loginOtherButton = FindViewById<SecondaryLargeDefaultButton>(Resource.Id.request_login_data_other_button);
            // Both the outer layout and the scroll container get the same handler, so a tap on
            // either blank area clears focus and hides the keyboard.
            _rootView.Click += OnNonInputFieldClick;
            _scrollViewRootView.Click += OnNonInputFieldClick;
            // GlobalLayout fires on every layout pass of the tree, including ones caused by the
            // keyboard, so the handler filters the passes itself.
            _scrollView.ViewTreeObserver.GlobalLayout += OnInputFieldsGlobalLayoutChange;

            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _rootView.Click -= OnNonInputFieldClick;
            _scrollViewRootView.Click -= OnNonInputFieldClick;
            if (_scrollView?.ViewTreeObserver != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout -= OnInputFieldsGlobalLayoutChange;
            }
        }

        private void SetStyling()
        {
            _header.NavigationBar.HideDivider = true;
            _header.BackgroundColor = System.Drawing.Color.Transparent;
            // Reads the colour once for the initial tint; the TextColorIdle binding in
            // SetDataBinding keeps it in step afterwards.
            _loginOtherButton.TextField.TextTintColor = ViewModel.LoginOtherAccountTextColor;

            MakeStatusBarTransparent();

            var statusbarHeight = MileFen.Droid.Source.Common.Utils.ActivityUtils.GetStatusBarHeightInDp();
            // The top padding is the value from GetStatusBarHeightInDp plus 60, which keeps
            // content clear of the now transparent status bar. For example, 24 gives 84.
            _scrollViewRootView.PaddingTop = (float)statusbarHeight + 60;
        }

        private void SetBehaviour()
        {
            _usernameInputField.InputType = InputFieldInputType.Username;
            _emailAddressInputField.InputType = InputFieldInputType.Username;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<RequestLoginInformationStartActivity, RequestLoginInformationStartViewModel>();

            bindingSet
                .Bind(_header)
                .For(v => v.LeftImageButtonCommand)
                .To(vm => vm.BackCommand);

            bindingSet
                .Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            bindingSet
                .Bind(_usernameInputField.FeedbackTextField)
                .For(x => x.TextError)
                .To(vm => vm.UsernameInputFieldFeedbackTextErrorText);

            bindingSet
                .Bind(_usernameInputField)
                .For(x => x.InteractionState)
                .To(vm => vm.UsernameInputFieldInteractionState);

            bindingSet
                .Bind(_emailAddressInputField.FeedbackTextField)
                .For(x => x.TextError)
                .To(vm => vm.EmailAddressInputFieldFeedbackTextErrorText);

            bindingSet
                .Bind(_blockingLoader)
                .For(p => p.Active)
                .To(vm => vm.RequestUsernameOrPasswordNotifyTask.IsNotCompleted);

            bindingSet
                .Bind(_loginOtherButton.TextColorProperties)
                .For(p => p.TextColorIdle)
                .To(vm => vm.LoginOtherAccountTextColor);

            bindingSet.Apply();
        }

        /// <summary>
        /// Clears focus from both fields, then hides the keyboard through whichever container was
        /// tapped.
        /// </summary>
        private void OnNonInputFieldClick(object sender, EventArgs e)
        {
            _usernameInputField.ClearFocus();
            _emailAddressInputField.ClearFocus();

            if (sender is View view)
            {
                KeyboardUtilities.HideKeyboard(view, this);
            }
        }

        private void OnInputFieldsGlobalLayoutChange(object sender, EventArgs args)
        {
            // The keyboard counts as visible if the root window insets seen from either field
            // report the IME.
            var keyboardVisible = ViewCompat.GetRootWindowInsets(_usernameInputField).IsVisible(WindowInsetsCompat.Type.Ime()) ||
                                  ViewCompat.GetRootWindowInsets(_emailAddressInputField).IsVisible(WindowInsetsCompat.Type.Ime());

            // This is a rising edge only: layout passes while the keyboard stays open do not
            // scroll again, so scrolling by the user is not undone.
            if (keyboardVisible && !_previousKeyboardVisible)
            {
                if (CurrentFocus == _usernameInputField.EditText)
                {
                    // The rectangle is in the button's own coordinates: its full width and three
                    // times its height from its top. For example, a 48 px button asks for 144 px,
                    // which leaves room below the button when the scroll view brings it on screen.
                    var rectangle = new Rect(0, 0, _usernameRequestButton.Width, _usernameRequestButton.Height * 3);
                    _usernameRequestButton.RequestRectangleOnScreen(rectangle);
                }
                if (CurrentFocus == _emailAddressInputField.EditText)
                {
                    var rectangle = new Rect(0, 0, _emailAddressRequestButton.Width, _emailAddressRequestButton.Height * 3);
                    _emailAddressRequestButton.RequestRectangleOnScreen(rectangle);
                }
            }

            // Updated on every pass, including when the keyboard closes, so the next time it opens
            // the scroll runs again.
            _previousKeyboardVisible = keyboardVisible;
        }
    }
}
