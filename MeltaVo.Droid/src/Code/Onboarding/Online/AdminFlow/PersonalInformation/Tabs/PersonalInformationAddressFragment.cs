/*
 * Runs the address tab of the personal-information pager. It inflates the address layout, finds
 * six input fields and a next button, and binds postal-code error text, the country image button
 * and loader state to the sub view model. Event handlers are attached in OnResume and detached in
 * OnPause, so they only fire while the fragment is resumed. Keyboard return moves focus down a
 * fixed chain of fields, and a click on the background clears focus across the view tree. A global
 * layout listener scrolls the focused field into view when the keyboard appears.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Atoms.FeedbackTextFields;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.InputFields;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
	[Register("meltavo.droid.code.onboarding.online.adminflow.personalinformation.tabs.PersonalInformationAddressFragment")]
	[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.pager,
		ActivityHostViewModelType = typeof(PersonalInformationTabBarViewModel))]
	public class PersonalInformationAddressFragment : BaseTabFragment<PersonalInformationAddressSubViewModel>
	{
		private View _rootView;
		
		private ScrollView _scrollView;
		private Container _rootContainer;
		private ActionInputFieldWithFeedback _inputFieldWithFeedbackTextCountryValue;
		private InputFieldWithFeedback _inputFieldWithFeedbackTextPostalCodeValue;
		private InputFieldWithFeedback _inputFieldWithFeedbackTextStreetValue;
		private InputFieldWithFeedback _inputFieldWithFeedbackTextCityValue;
		private InputFieldWithFeedback _inputFieldWithFeedbackTextHouseNumberValue;
		private InputFieldWithFeedback _inputFieldWithFeedbackTextHouseNumberSuffixValue;
		private PrimaryLargeDefaultButton _nextButton;

		/// <summary>
		/// Backing value for LoadingNotCompleted; the bound setter writes it and also forwards it
		/// to the activity.
		/// </summary>
		private bool _loadingNotCompleted;
		/// <summary>
		/// Last seen keyboard visibility, so the scroll request runs only when the keyboard goes
		/// from hidden to shown and not on every layout pass.
		/// </summary>
		private bool _previousKeyboardVisible;

		/// <summary>
		/// Set by the binding to LoaderTask.IsNotCompleted. The setter tags the blocking-loader
		/// request with the sub view model's type name, so this tab's request is kept apart from
		/// other tabs. If the host is not a PersonalInformationTabBarActivity, or it has no
		/// presenter, only the field is stored.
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
						nameof(PersonalInformationAddressSubViewModel));
				}
			}
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// BindingInflate uses the fragment's binding context, so it is set up before
			// inflating.
			this.EnsureBindingContextIsSet();
			
			_rootView = this.BindingInflate(Resource.Layout.onboarding_personal_information_address_page, null);
			_rootContainer = _rootView.FindViewById<Container>(Resource.Id.main_container);
			_inputFieldWithFeedbackTextCountryValue = _rootView.FindViewById<ActionInputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_country_value);
			_inputFieldWithFeedbackTextPostalCodeValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_postcode_value);
			_inputFieldWithFeedbackTextStreetValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_street_value);
			_inputFieldWithFeedbackTextCityValue = _rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_city_value);
			_inputFieldWithFeedbackTextHouseNumberValue =
				_rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_housenumber_value);
			_inputFieldWithFeedbackTextHouseNumberSuffixValue =
				_rootView.FindViewById<InputFieldWithFeedback>(Resource.Id.input_field_with_feedback_text_housenumber_suffix_value);
			_scrollView = _rootView.FindViewById<ScrollView>(Resource.Id.scroll_view);
			_nextButton = _rootView.FindViewById<PrimaryLargeDefaultButton>(Resource.Id.next_button);

			// Both calls use the fields found above, so they must come after the lookups; a
			// missing view ID would leave a null field and throw here.
			SetBehaviour();
			SetDataBinding();

			return _rootView;
		}
		
		public override void OnResume()
		{
			base.OnResume();

			// Each subscription here has a matching removal in OnPause; adding one without
			// removing it would stack a handler on every resume.
			_inputFieldWithFeedbackTextCountryValue.FocusRequestedWhileNotFocusable += OnLocationInputFieldFocusRequested;
			_inputFieldWithFeedbackTextPostalCodeValue.FocusChanged += OnInputFieldFocusChanged;
			_scrollView.ViewTreeObserver.GlobalLayout += OnInputFieldsGlobalLayoutChange;
			_inputFieldWithFeedbackTextPostalCodeValue.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextHouseNumberValue.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextHouseNumberSuffixValue.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextStreetValue.KeyboardReturnButtonClicked += OnKeyboardReturnButtonClicked;

			_rootContainer.Click += OnBackgroundTouch;
		}

		private void OnInputFieldsGlobalLayoutChange(object sender, EventArgs e)
		{
			// Focus comes from each field's InteractionState, not from Android's focused view.
			// When no field reports focus, the flag resets so the next keyboard opening scrolls
			// again.
			View currentFocus = GetCurrentFocus();
			if (currentFocus == null)
			{
				_previousKeyboardVisible = false;
				return;
			}

			bool isKeyboardVisible = ViewCompat.GetRootWindowInsets(currentFocus).IsVisible(WindowInsetsCompat.Type.Ime());
			if (isKeyboardVisible && !_previousKeyboardVisible)
			{
				// Asks the scroll view to reveal the whole focused view plus a 10 px margin below
				// it, for example a 120 px tall field gives a rectangle from 0,0 to Width,130.
				Rect rect = new Rect(0, 0, currentFocus.Width, ((int)(currentFocus.Height + 10F)));
				currentFocus.RequestRectangleOnScreen(rect);
			}

			_previousKeyboardVisible = isKeyboardVisible;
		}
		
		public override void OnPause()
		{
			base.OnPause();

			_inputFieldWithFeedbackTextCountryValue.FocusRequestedWhileNotFocusable -= OnLocationInputFieldFocusRequested;
			_inputFieldWithFeedbackTextPostalCodeValue.FocusChanged -= OnInputFieldFocusChanged;
			_inputFieldWithFeedbackTextPostalCodeValue.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextHouseNumberValue.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextHouseNumberSuffixValue.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
			_inputFieldWithFeedbackTextStreetValue.KeyboardReturnButtonClicked -= OnKeyboardReturnButtonClicked;
			_scrollView.ViewTreeObserver.GlobalLayout -= OnInputFieldsGlobalLayoutChange;

			_rootContainer.Click -= OnBackgroundTouch;
		}
		
		private void OnLocationInputFieldFocusRequested(object? sender, EventArgs e)
		{
			// Country cannot be typed into, so a focus attempt opens the country search instead;
			// the null checks make this a no-op before the view model or command exists.
			ViewModel?.OpenCountrySearchPageCommand?.ExecuteAsync(null);
		}
		
		private void SetBehaviour()
		{
			// Making country non-focusable is what routes taps through
			// FocusRequestedWhileNotFocusable. Country and city finish with Done, and the fields
			// in the middle of the chain use Next.
			_inputFieldWithFeedbackTextCountryValue.IsFocusable = false;
			_inputFieldWithFeedbackTextCountryValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
			_inputFieldWithFeedbackTextPostalCodeValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
			_inputFieldWithFeedbackTextHouseNumberValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
			_inputFieldWithFeedbackTextHouseNumberSuffixValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
			_inputFieldWithFeedbackTextStreetValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Next;
			_inputFieldWithFeedbackTextCityValue.KeyboardReturnButtonType = KeyboardReturnButtonType.Done;
		}

		private void SetDataBinding()
		{
			var bindingSet = this.CreateBindingSet<PersonalInformationAddressFragment, PersonalInformationAddressSubViewModel>();

			bindingSet.Bind(_inputFieldWithFeedbackTextPostalCodeValue.FeedbackTextField)
				.For(v => v.TextError)
				.To(vm => vm.PostalCodeErrorText);
			// The postal code return key drives a view model command as well as the focus chain in
			// OnKeyboardReturnButtonClicked.
			bindingSet.Bind(_inputFieldWithFeedbackTextPostalCodeValue)
				.For(v => v.KeyboardReturnButtonClick)
				.To(vm => vm.KeyboardDoneButtonPostalCodeClicked);
			bindingSet.Bind(_inputFieldWithFeedbackTextCountryValue.ImageButton)
				.For(v => v.ClickCommand)
				.To(vm => vm.OpenCountrySearchPageCommand);
			bindingSet.Bind(_inputFieldWithFeedbackTextCountryValue.ImageButton)
				.For(v => v.ImageResource)
				.To(vm => vm.ImageResourceLocation);
			// Idle and pressed tints are bound to the same color, so pressing gives no tint
			// change.
			bindingSet.Bind(_inputFieldWithFeedbackTextCountryValue.ImageButton)
				.For(v => v.ImageTintIdle)
				.To(vm => vm.ImageButtonColor);
			bindingSet.Bind(_inputFieldWithFeedbackTextCountryValue.ImageButton)
				.For(v => v.ImageTintPressed)
				.To(vm => vm.ImageButtonColor);
			bindingSet.Bind(this)
				.For(p => p.LoadingNotCompleted)
				.To(vm => vm.LoaderTask.IsNotCompleted);
			// None of the bindings above take effect until Apply runs.
			bindingSet.Apply();
		}

		/// <summary>
		/// Runs on every focus change of the postal code field, gaining or losing; the focus flag e
		/// is ignored and verification always gets true.
		/// </summary>
		private void OnInputFieldFocusChanged(object sender, bool e)
		{
			ViewModel.VerifyPostcalCode(true);
		}
		
		/// <summary>
		/// Moves focus by sender: postal code goes to house number, house number and suffix both go
		/// to street, and street goes to city. Any other sender does nothing; city is not
		/// subscribed, so it ends the chain.
		/// </summary>
		private void OnKeyboardReturnButtonClicked(object? sender, EventArgs e)
		{
			if (sender == _inputFieldWithFeedbackTextPostalCodeValue)
			{
				_inputFieldWithFeedbackTextHouseNumberValue.InteractionState = InputFieldInteractionState.Focused;
			}
			else if (sender == _inputFieldWithFeedbackTextHouseNumberValue)
			{
				_inputFieldWithFeedbackTextStreetValue.InteractionState = InputFieldInteractionState.Focused;
			}
			else if (sender == _inputFieldWithFeedbackTextHouseNumberSuffixValue)
			{
				_inputFieldWithFeedbackTextStreetValue.InteractionState = InputFieldInteractionState.Focused;
			}
			else if (sender == _inputFieldWithFeedbackTextStreetValue)
			{
				_inputFieldWithFeedbackTextCityValue.InteractionState = InputFieldInteractionState.Focused;
			}
		}

		private void OnBackgroundTouch(object sender, EventArgs e)
		{
			// Clicking the root container clears focus from every input field, not just the one in
			// use.
			ClearAllFocus((ViewGroup)_rootView);
		}

		private void ClearAllFocus(ViewGroup viewGroup)
		{
			// A null or childless group ends the recursion.
			if (viewGroup == null || viewGroup.ChildCount == 0) return;

			// Walks children from last to first. Input fields get their focus cleared without
			// being searched inside; any other ViewGroup is searched recursively.
			for (int i = viewGroup.ChildCount - 1; i >= 0; i--)
			{
				View child = viewGroup.GetChildAt(i);

				switch (child)
				{
					case ActionInputFieldWithFeedback actionInputFieldWithFeedback:
						actionInputFieldWithFeedback.ClearFocus();
						break;
					case InputFieldWithFeedback inputFieldWithFeedback:
						inputFieldWithFeedback.ClearFocus();
						break;
					case ViewGroup childViewGroup:
						ClearAllFocus(childViewGroup);
						break;
				}
			}
		}

		/// <summary>
		/// Returns the view the scroll should reveal, checked in a fixed order, with street first.
		/// When city is focused, the next button is returned instead, so the scroll brings the
		/// button on screen. Returns null when no field is focused.
		/// </summary>
		private View GetCurrentFocus()
		{
			if (_inputFieldWithFeedbackTextStreetValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _inputFieldWithFeedbackTextStreetValue;
			}
			else if (_inputFieldWithFeedbackTextCityValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _nextButton;
			}
			else if (_inputFieldWithFeedbackTextHouseNumberValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _inputFieldWithFeedbackTextHouseNumberValue;
			}
			else if (_inputFieldWithFeedbackTextHouseNumberSuffixValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _inputFieldWithFeedbackTextHouseNumberSuffixValue;
			}
			else if (_inputFieldWithFeedbackTextPostalCodeValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _inputFieldWithFeedbackTextPostalCodeValue;
			}
			else if (_inputFieldWithFeedbackTextCountryValue.InteractionState == InputFieldInteractionState.Focused)
			{
				return _inputFieldWithFeedbackTextCountryValue;
			}

			return null;
		}
	}
}
