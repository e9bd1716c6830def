/*
 * Runs the mailing-list page of the sign-up pager: an email field whose error text comes from the
 * view model, plus the shared loading-state forwarding. While the page is visible, touches on the
 * content container reset the email field's interaction state. Focus changes on the field hide or
 * show the host activity's bottom sheet. SetListeners re-attaches these handlers on every
 * visibility change, attaching them only while the page is visible. Leaving the page always
 * requests the bottom sheet again, so a sheet hidden for the keyboard does not stay hidden on
 * other pages.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class MailingListTabFragment : BaseTabFragment<MailingListTabViewModel>, View.IOnTouchListener
    {
        private View _rootView;
        private InputFieldWithFeedback _inputFieldWithFeedbackEmail;
        private Container _containerContent;
        private bool _loadingNotCompleted;

        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted. Each value is passed to the activity's blocking
        /// loader with the view model's type name; without that activity or presenter, only the
        /// field changes.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
                {
                    goSignupTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(MailingListTabViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Must precede BindingInflate so the layout's bindings find a context.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.view_mailinglist_tab, null);

            _containerContent = _rootView.FindViewById<Container>(Resource.Id.container_content);
            _inputFieldWithFeedbackEmail = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.inputFieldWithFeedbackEmail);

            SetBehaviour();
            SetDataBinding();
            SetScroll();
            SetListeners();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            // Hiding the page re-shows the bottom sheet, which OnInputFieldFocusChanged may have
            // hidden while the field had focus.
            if (!menuVisible)
            {
                ShowBottomSheet();
            }

            SetScroll();
            SetListeners();
        }

        /// <summary>
        /// Registered on the content container only while the page is visible. Any touch resets the
        /// email field state to Default. Returning false leaves the touch unconsumed, so normal
        /// handling still happens.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (ViewModel is null)
            {
                return false;
            }

            ViewModel.EmailInputFieldInteractionState = InputFieldInteractionState.Default;

            return false;
        }

        private void SetBehaviour()
        {
            // Email keyboard with a Done key, since this is the page's only field.
            _inputFieldWithFeedbackEmail.InputType = InputFieldInputType.Email;
            _inputFieldWithFeedbackEmail.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<MailingListTabFragment, MailingListTabViewModel>();

            // Shows the view model's EmailErrorText under the email field.
            set.Bind(_inputFieldWithFeedbackEmail.FeedbackTextField).For(v => v.TextError).To(vm => vm.EmailErrorText);

            set.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }

        private void SetScroll()
        {
            if (!IsMenuVisible || _rootView == null)
            {
                return;
            }

            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.AddScrollEffectToHeaderContent(_rootView);
            }
        }

        /// <summary>
        /// Detaches both handlers first and re-attaches them only while visible. Repeated calls
        /// therefore never stack duplicate handlers, and a hidden page keeps none. The root view
        /// check covers calls made before OnCreateView.
        /// </summary>
        private void SetListeners()
        {
            if (_rootView is null)
            {
                return;
            }

            _containerContent.SetOnTouchListener(null);
            _inputFieldWithFeedbackEmail.FocusChanged -= OnInputFieldFocusChanged;

            if (IsMenuVisible)
            {
                _containerContent.SetOnTouchListener(this);
                _inputFieldWithFeedbackEmail.FocusChanged += OnInputFieldFocusChanged;
            }
        }

        private void OnInputFieldFocusChanged(object sender, bool focused)
        {
            // Losing focus shows the bottom sheet. Gaining focus hides it and asks for the field
            // plus 10 px below it to be scrolled into view. For a 600 by 120 field, the requested
            // rectangle is (0, 0, 600, 130).
            if ((!focused || _inputFieldWithFeedbackEmail is null))
            {
                ShowBottomSheet();
            }
            else
            {
                HideBottomSheet();

                Rect scrollBounds = new Rect(0, 0, (int)_inputFieldWithFeedbackEmail.Width, (int)(_inputFieldWithFeedbackEmail.Height + 10f));

                _inputFieldWithFeedbackEmail.RequestRectangleOnScreen(scrollBounds);
            }
        }

        /// <summary>
        /// async void, so callers do not wait; the activity's ShowBottomSheet runs about 100 ms
        /// after the call.
        /// </summary>
        private async void ShowBottomSheet()
        {
            if (Activity is GoSignupTabBarActivity tabBarActivity)
            {
                // Added a delay, because there was a small delay showing the bottom sheet.
                // Whenever we click on the next button on the keyboard, the bottom sheet isn't showing up immediately.
                await Task.Delay(100);
                tabBarActivity.ShowBottomSheet();
            }
        }

        /// <summary>
        /// Unlike showing, hiding happens at once.
        /// </summary>
        private void HideBottomSheet()
        {
            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.HideBottomSheet();
            }
        }
    }
}
