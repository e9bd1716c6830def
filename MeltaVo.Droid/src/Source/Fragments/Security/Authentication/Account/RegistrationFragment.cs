/*
 * Drives a username-and-password login screen bound to LoginWizardSubViewModel. OnCreateView looks
 * up the fields and buttons and wires keyboard actions and clicks. For two company values it swaps
 * a button for a restyled instance that copies the old one's layout parameters, id, text and click
 * handler. A one-shot GlobalLayout handler then measures the laid-out content once: it trims the
 * title's top padding when the content overflows, and sizes a spacer to the username field's Y
 * position. The proceed click and the password Done action both reach ViewModel.Next through a 250
 * ms post on the Handler created in the constructor.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Encapsulator.Services;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Helpers;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Security.Authentication.Account
{
    [Register("meltavo.droid.source.fragments.security.authentication.account.RegistrationFragment")]
    public class RegistrationFragment : MvxBaseFragment<LoginWizardSubViewModel>, ISoftKeyboardEditableFragment
    {
        private DefaultEditText mUsernameEdit;

        private DefaultEditText mPasswordEdit;

        private AppCompatTextView titleText;

        private FrameLayout mWrapper;

        private PositionHelper positionHelper;

        private LinearLayout extraBackgroundView;

        private Handler mHandler;

        private PrimaryButton mProceedButton;

        private TertiaryButton mForgotLoginButton;

        private ScrollView mScrollView;

        /// <summary>
        /// Ten dp converted to physical pixels in OnCreateView, e.g. 20 px at display density 2.0.
        /// </summary>
        private int minimumDistanceBetweenTitleAndUserName;

        /// <summary>
        /// Armed in OnCreateView and cleared by the first GlobalLayout callback, so the measuring
        /// work runs once per created view rather than on every layout pass.
        /// </summary>
        private bool globalLayoutChanged;

        private OperationCompany opco;
        private LinearLayout spacing;

        public RegistrationFragment()
        {
            // Handler() binds to the looper of the constructing thread; DoDelayed posts through
            // it, so delayed actions run on that thread.
            mHandler = new Handler();
        }

        public override int LayoutResource => Resource.Layout.view_wizard_registration;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // RootView is read right after this call, so the base call must have populated it
            // before any FindViewById below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Cached once per view; the Pellano check in RestyleLoginButtonForYacht reads
            // CompanyUtils.Current directly instead.
            opco = CompanyUtils.Current;
            minimumDistanceBetweenTitleAndUserName = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, this.Resources.DisplayMetrics);

            mUsernameEdit = RootView.FindViewById<DefaultEditText>(Resource.Id.editor_username_text);
            mUsernameEdit.EditorAction += UsernameImeActionPerfomed;

            mPasswordEdit = RootView.FindViewById<DefaultEditText>(Resource.Id.editor_password_text);
            mPasswordEdit.EditorAction += PasswordImeActionPerfomed;
            // Password input types commonly render in a monospace face; setting SansSerif here
            // overrides that.
            mPasswordEdit.Typeface = Android.Graphics.Typeface.SansSerif;

            mScrollView = RootView.FindViewById<ScrollView>(Resource.Id.defaultScrollView);

            mWrapper = RootView.FindViewById<FrameLayout>(Resource.Id.wrapper);
            mWrapper.Touch += (object sender, View.TouchEventArgs e) => {
                KeyboardUtilities.HideKeyboard(mWrapper, this.Context);
            };
            spacing = RootView.FindViewById<LinearLayout>(Resource.Id.spacing);
            titleText = RootView.FindViewById<AppCompatTextView>(Resource.Id.title_text_1);

            mProceedButton = RootView.FindViewById<PrimaryButton>(Resource.Id.proceed_button);
            mProceedButton.Click += OnProceedClicked;

            mForgotLoginButton = RootView.FindViewById<TertiaryButton>(Resource.Id.forgot_login_button);
            mForgotLoginButton.Click += OnForgotLoginButtonClick;

            // Re-creates the proceed button to remove the circular background for Pellano
            RestyleLoginButtonForYacht();

            // Uses the value cached above. The block moves the logo view relative to the username
            // field and rebuilds the forgot-login button from the ForgotLoginTextStyle attribute.
            if (opco == OperationCompany.Evratec)
            {
                // Reset the background image
                extraBackgroundView = RootView.FindViewById<LinearLayout>(Resource.Id.logoView);

                positionHelper = new PositionHelper(extraBackgroundView, RootView);
                // The offset is three times minimumDistanceBetweenTitleAndUserName, i.e. 30 dp in
                // pixels (60 px at density 2.0).
                positionHelper.SetViewOnTopOfOtherView(mUsernameEdit, this.minimumDistanceBetweenTitleAndUserName * 3);

                var buttonLocation = RootView.FindViewById<LinearLayout>(Resource.Id.forgotLoginButtonLocation);

                // Layout parameters, id and text are captured before removal so the replacement
                // takes the same slot settings and keeps the same id for lookups.
                var forgotLoginButtonLayoutParameters = mForgotLoginButton.LayoutParameters;
                var forgotLoginButtonId = mForgotLoginButton.Id;
                var forgotLoginButtonText = mForgotLoginButton.Text;

                // AddView below appends without an index, so the replacement lands at the end of
                // buttonLocation's children, not necessarily where the removed one was.
                buttonLocation.RemoveView(mForgotLoginButton);

                // Create a new style for secondary (and wire up the rest of the old button
                mForgotLoginButton = new TertiaryButton(this.Context, null, Resource.Attribute.ForgotLoginTextStyle);
                mForgotLoginButton.LayoutParameters = forgotLoginButtonLayoutParameters;
                mForgotLoginButton.Id = forgotLoginButtonId;
                mForgotLoginButton.Text = forgotLoginButtonText;
                mForgotLoginButton.Clickable = true;
                // Handlers on the removed instance don't carry over, so the click is wired again;
                // the field now refers to the new instance.
                mForgotLoginButton.Click += OnForgotLoginButtonClick;
                mForgotLoginButton.SetGravity(GravityFlags.CenterVertical | GravityFlags.Right);

                buttonLocation.AddView(mForgotLoginButton);
            }

            // Set before subscribing, so the first layout pass after this view attaches performs
            // the measurement.
            globalLayoutChanged = true;
            RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;

            return RootView;
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            // This method is getting executed very often, so 1 time the is enough
            if(globalLayoutChanged)
            {
                globalLayoutChanged = false;

                var scrollViewHeight = mScrollView.Height;
                // A ScrollView holds a single child whose height is the full content height, while
                // the ScrollView's own height is the viewport. For example, 1400 px of content in
                // a 1200 px viewport removes the title's top padding.
                var childOfScrollViewHeight = ((ViewGroup)mScrollView).GetChildAt(0).Height;

                // This is 1 time per screen / rotation
                if (childOfScrollViewHeight > scrollViewHeight)
                {
                    titleText.SetPadding(titleText.PaddingLeft, 0, titleText.PaddingRight, titleText.PaddingBottom);
                }

                // Moves the username to the correct position
                var yCoordinateCurrently = mUsernameEdit.GetY();
                // GetY is the field's top within its parent plus any translation; the spacer
                // height is changed in place and takes effect when layout is next computed.
                spacing.LayoutParameters.Height = (int)yCoordinateCurrently;
            }
        }

        private void RestyleLoginButtonForYacht()
        {
            // Reads CompanyUtils.Current instead of the cached opco, which is still unset when
            // this runs from OnCreateView.
            if (CompanyUtils.Current == OperationCompany.Pellano)
            {
                var proceedButtonLayoutParameters = mProceedButton.LayoutParameters;
                var proceedButtonId = mProceedButton.Id;
                var proceedButtonText = mProceedButton.Text;

                var buttonLocation = RootView.FindViewById<LinearLayout>(Resource.Id.proceedButtonLocation);
                buttonLocation.RemoveView(mProceedButton);

                // Create a new style for secondary (and wire up the rest of the proceed button
                mProceedButton = new PrimaryButton(this.Context, null, Resource.Attribute.ProceedButtonTextStyle);
                mProceedButton.LayoutParameters = proceedButtonLayoutParameters;
                mProceedButton.Id = proceedButtonId;
                mProceedButton.Text = proceedButtonText;
                mProceedButton.Clickable = true;
                mProceedButton.Click += OnProceedClicked;

                // Rebind the enabled state to the new control
                var set = this.CreateBindingSet<RegistrationFragment, LoginWizardSubViewModel>();
                set.Bind(mProceedButton)
                    .For(d => d.Enabled)
                    .To(vm => vm.ProceedButtonEnabled);
                set.Apply();

                // Appended after any remaining children of buttonLocation.
                buttonLocation.AddView(mProceedButton);
            }
        }

        private void OnForgotLoginButtonClick(object obj, EventArgs e)
        {
            ViewModel.ForgotLoginCommand.Execute(null);
        }

        private void UsernameImeActionPerfomed(object sender, TextView.EditorActionEventArgs args)
        {
            // Only the Next action moves focus to the password field; other actions are ignored.
            if (args.ActionId == Android.Views.InputMethods.ImeAction.Next)
            {
                this.mPasswordEdit.RequestFocus();
            }
        }

        private void PasswordImeActionPerfomed(object sender, TextView.EditorActionEventArgs args)
        {
            if (args.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                KeyboardUtilities.HideKeyboard(mPasswordEdit, this.Context);

                // ViewModel is read when the posted action runs, 250 ms after the keyboard is
                // hidden, not when it is posted.
                DoDelayed(() => ViewModel.Next.Execute(null), 250);
            }
        }

        private void OnProceedClicked(object sender, EventArgs e)
        {
            // Both a bound ViewModel and an enabled button are required; a click on a disabled
            // button does nothing.
            if (null != this.ViewModel)
            {
                if(mProceedButton.Enabled)
                {
                    int delay = 250;

                    DoDelayed(() => ViewModel.Next.Execute(null), delay);
                }
            }
        }

        /// <summary>
        /// delay is in milliseconds; the action is queued on mHandler rather than run immediately.
        /// </summary>
        private void DoDelayed(Action action, int delay)
        {
            mHandler.PostDelayed(action, delay);
        }

        /// <summary>
        /// True when the password field's bottom, in screen coordinates, is at or above the visible
        /// frame's height. For example, a 1100 px frame with the field ending at 1050 gives true,
        /// and ending at 1150 gives false. Any exception is logged and reported as true.
        /// </summary>
        public bool ContentsVisibleEnough
        {
            get
            {
                try
                {
                    var visibleRect = new Android.Graphics.Rect();
                    this.RootView.GetWindowVisibleDisplayFrame(visibleRect);

                    var height = visibleRect.Height();

                    var loginLayoutBorder = new Android.Graphics.Rect();

                    mPasswordEdit.GetGlobalVisibleRect(loginLayoutBorder);

                    var passwordFieldBottom = loginLayoutBorder.Bottom;

                    return height >= passwordFieldBottom;
                } catch (Exception exception)
                {
                    LogTrace.TaggedTrace(nameof(RegistrationFragment), "An exception occured during calculations to check whether the contents are visible enough", exception);

                    return true;
                }
            }
        }

        /// <summary>
        /// PositionHelper exists only in one company branch, hence the null check; the
        /// GlobalLayout, proceed and editor-action handlers are then detached before base teardown.
        /// </summary>
        public override void OnDestroyView()
        {
            if(positionHelper != null)
            {
                positionHelper.Dispose();
            }

            if (null != RootView)
            {
                RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }

            mProceedButton.Click -= OnProceedClicked;
            mUsernameEdit.EditorAction -= UsernameImeActionPerfomed;
            mPasswordEdit.EditorAction -= PasswordImeActionPerfomed;

            base.OnDestroyView();
        }
    }
}
