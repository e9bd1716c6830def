/*
 * Shows the contact tab of the personal information pager: an email field and a phone number field
 * whose error texts, Done-key commands and loading state are bound to
 * PersonalInformationContactSubViewModel. OnCreateView inflates the bound layout, looks up the two
 * input fields, then configures them and creates the bindings, in that order because both later
 * steps dereference the looked-up fields. Touches that reach the root view make each focused field
 * run its view model check and then lose focus.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using Boolean = System.Boolean;
using CheckBox = Android.Widget.CheckBox;
using View = Android.Views.View;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.pager,
        ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
    [Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationContactFragment")]
    public class PersonalInformationContactFragment :
        BaseTabFragment<PersonalInformationContactSubViewModel>,
        View.IOnTouchListener
    {
        #region FIELDS

        private View _rootView;
        private InputFieldWithFeedback _inputFieldWithFeedbackTextEmailValue;
        private InputFieldWithFeedback _inputFieldWithFeedbackTextPhoneNumberValue;

        /// <summary>
        /// Bound one-way from the view model's ShowBlockingLoader. Each set stores the flag and,
        /// when the fragment is hosted by PersonalInformationTabBarActivity, forwards it to that
        /// activity's blocking loader tagged with the sub view model's type name; with no activity
        /// or another host type only the field changes.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;
                if (Activity is PersonalInformationTabBarActivity currentActivity)
                    currentActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(PersonalInformationContactSubViewModel));
            }
        }

        private bool _loadingNotCompleted;

        #endregion

        #region IMPLEMENTED

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context is set for the Fragment as the ViewModel is already initialised
            this.EnsureBindingContextIsSet();
            // Retrieve the actual root view to bind with the Fragment
            _rootView = this.BindingInflate(Resource.Layout.fragment_administration_information_tab_contact, null);
            
            // Restore bindings that are used within this Fragment to manipulate the layout
            _inputFieldWithFeedbackTextEmailValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.PersonalInformationContactEmail);
            _inputFieldWithFeedbackTextPhoneNumberValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.PersonalInformationContactPhoneNumber);
            
            // Both calls need the fields found above, so they must run after the lookups; a lookup
            // returning null would make them throw here.
            SetBehaviour();
            SetDataBinding();
            
            return _rootView;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Registers the fragment as the root view's touch listener so touches outside the inputs
        /// reach OnTouch, gives both soft keyboards a Done key, and switches the phone field to the
        /// phone input type.
        /// </summary>
        private void SetBehaviour()
        {
            // touch 
            _rootView.SetOnTouchListener(this);
            // return button type
            _inputFieldWithFeedbackTextEmailValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            _inputFieldWithFeedbackTextPhoneNumberValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
            _inputFieldWithFeedbackTextPhoneNumberValue.InputType =
                InputFieldInputType.Phone;
        }

        private void SetDataBinding()
        {
            // Each field's FeedbackTextField shows the matching error text from the view model,
            // and pressing Done on a field runs that field's view model command; none of this is
            // live until Apply runs at the end.
            MvxFluentBindingDescriptionSet
                <PersonalInformationContactFragment,
                    PersonalInformationContactSubViewModel> bindingSet = this.CreateBindingSet<
                    PersonalInformationContactFragment,
                PersonalInformationContactSubViewModel>();
            
            bindingSet.Bind(_inputFieldWithFeedbackTextEmailValue.FeedbackTextField)
                .For(v => v.TextError)
                .To(vm => vm.EmailErrorText);
            
            bindingSet.Bind(_inputFieldWithFeedbackTextEmailValue)
                .For(v => v.KeyboardReturnButtonClick)
                .To(vm => vm.KeyboardDoneButtonEmailClicked);
            
            bindingSet.Bind(_inputFieldWithFeedbackTextPhoneNumberValue.FeedbackTextField)
                .For(v => v.TextError)
                .To(vm => vm.PhoneNumberErrorText);
            
            bindingSet.Bind(_inputFieldWithFeedbackTextPhoneNumberValue)
                .For(v => v.KeyboardReturnButtonClick)
                .To(vm => vm.KeyboardDoneButtonPhoneNumberClicked);
            
            // Locale Loading bindings
            bindingSet.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.ShowBlockingLoader);
            
            bindingSet.Apply();
        }

        #endregion

        #region IMPLEMENTED

        /// <summary>
        /// Runs for touches that reach the root view. The exact runtime type is compared, so only a
        /// view whose type is InputFieldWithFeedback itself is skipped. Both fields are checked
        /// independently, and each focused one is validated before its focus is cleared, so its
        /// inline error appears as the user leaves it. Returning false leaves the touch unconsumed
        /// so normal handling still proceeds.
        /// </summary>
        public bool OnTouch(View? v, MotionEvent e)
        {
            // If not tapped on inputfield => verify inline errors and unfocus field
            if (v.GetType() != typeof(InputFieldWithFeedback))
            {
                if (_inputFieldWithFeedbackTextEmailValue is { InteractionState: InputFieldInteractionState.Focused })
                {
                    ViewModel.VerifyEmail();
                    _inputFieldWithFeedbackTextEmailValue?.ClearFocus();
                }

                if (_inputFieldWithFeedbackTextPhoneNumberValue is { InteractionState: InputFieldInteractionState.Focused })
                {
                    ViewModel.VerifyPhoneNumber();
                    _inputFieldWithFeedbackTextPhoneNumberValue?.ClearFocus();
                }
            }

            return false;
        }
        #endregion
    }
}
