/*
 * Runs the bank tab of the personal-information pager, which has a single bank account field. Each
 * edit is passed to the view model's while-typing validation. The field's return-key command,
 * error text and the loader state are bound to the view model. A touch on the root view while the
 * field is focused runs the final validation and clears focus. The ValueChanged handler is
 * attached in SetBehaviour during view creation and removed in OnDestroy.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
	[Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationBankFragment")]
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.pager,
		ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
	public class PersonalInformationBankFragment : BaseTabFragment<PersonalInformationBankSubViewModel>, View.IOnTouchListener
	{
		private View _rootView;
		private InputFieldWithFeedback _inputFieldBank;

		private bool _loadingNotCompleted;

		/// <summary>
		/// Same pattern as the address tab: the loader request is tagged with the bank sub view
		/// model's type name, and only the field changes when the host is another activity.
		/// </summary>
		public bool LoadingNotCompleted
		{
			get => _loadingNotCompleted;
			set
			{
				_loadingNotCompleted = value;

				if (Activity is PersonalInformationTabBarActivity personalInformationTabBarActivity)
				{
					personalInformationTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted,
						nameof(PersonalInformationBankSubViewModel));
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			this.EnsureBindingContextIsSet();

			_rootView = this.BindingInflate(Resource.Layout.onboarding_personal_information_bank_page, null);
			_inputFieldBank = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_bank_value);

			// This fragment is the root's touch listener, so OnTouch only sees touches that reach
			// the root view.
			_rootView.SetOnTouchListener(this);

			SetBehaviour();
			SetDataBinding();

			return _rootView;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			// The null check covers a fragment destroyed before OnCreateView assigned the field.
			if (_inputFieldBank != null)
			{
				_inputFieldBank.ValueChanged -= OnInputFieldBankValueChanged;
			}
		}

		private void SetBehaviour()
		{
			_inputFieldBank.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
			// Requests capital letters from the keyboard; this sets the input type only and does
			// not change the text.
			_inputFieldBank.EditText.SetRawInputType(InputTypes.TextFlagCapCharacters);
			_inputFieldBank.ValueChanged += OnInputFieldBankValueChanged;
		}
		
		private void OnInputFieldBankValueChanged(object sender, string e)
		{
			// Validates the field's current Text rather than the event's string argument, on every
			// change.
			ViewModel.ValidateBankAccountWhileTyping(_inputFieldBank.Text);
		}
		
		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<PersonalInformationBankFragment, PersonalInformationBankSubViewModel>();
			bindingSet.Bind(_inputFieldBank)
				.For(v => v.KeyboardReturnButtonClick)
				.To(vm => vm.KeyboardDoneButtonClicked);
			bindingSet.Bind(_inputFieldBank.FeedbackTextField)
				.For(v => v.TextError)
				.To(vm => vm.BankNumberErrorText);
			bindingSet.Bind(this)
				.For(p => p.LoadingNotCompleted)
				.To(vm => vm.LoaderTask.IsNotCompleted);
			bindingSet.Apply();
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			// Compares the exact runtime type, so a subclass of InputFieldWithFeedback would still
			// pass this check. Since the listener is set only on the root view, v is normally the
			// root.
			if (v.GetType() != typeof(InputFieldWithFeedback))
			{
				if (_inputFieldBank.InteractionState == InputFieldInteractionState.Focused)
				{
					// Final validation runs before focus is cleared, and only if the field was
					// focused.
					ViewModel.FinalValidateBankAccount(_inputFieldBank.Text);
					_inputFieldBank?.ClearFocus();
				}
			}

			// Returning false leaves the touch unconsumed, so normal touch handling continues.
			return false;
		}
	}
}
