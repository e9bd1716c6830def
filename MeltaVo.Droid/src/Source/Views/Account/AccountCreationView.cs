/*
 * Drives the Android account-creation screen by tying the username, password and repeat-password
 * inputs to an MvvmCross view model and showing view-model state on the widgets. The view model
 * pushes validation state through bindings into four view properties. Their setters turn error
 * text on the input layouts on or off and recolour the password requirement labels. Focus and
 * keyboard-action handlers move focus between fields and hide the keyboard when a field is left.
 * They show the requirements panel only while the password field has focus, and they tell the view
 * model when entry in each field starts and finishes. The create button's enabled state goes into
 * the instance-state bundle on save and is read back on re-creation.
 */
using System;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Core.Utils;
using Google.Android.Material.TextField;
using MeltaVo.Droid.Source.Base.Droid.TextStyle;
using AndroidX.Core.Content;
using Android.Graphics.Drawables;

namespace MeltaVo.Droid.Source.Views.Account
{
	[Activity(Label = "Account Creation", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = (SoftInput.StateHidden | SoftInput.AdjustPan))]
	public class AccountCreationView : BaseView<AccountCreationViewModel>
	{
		/// <summary>
		/// Bundle key under which OnSaveInstanceState stores the create button's enabled flag and
		/// OnCreate reads it back.
		/// </summary>
		const string EnabledValueKey = "ViewStateKey";
		const string CurrentViewModelKey = "CurrentViewModelKey";

		private AutoSizingHeaderWidgetView _headerWidgetView;
		private EditText _usernameField;
		private EditText _passwordField;
		private EditText _passwordRepeatField;
		private TextInputLayout _usernameLayout;
		private TextInputLayout _passwordLayout;
		private TextInputLayout _passwordRepeatLayout;
		private LinearLayout _passwordRequirements;
		private TextView _passwordCharacterText;
		private TextView _passwordNumbersText;
		private TextView _passwordUpperCaseText;
		private TextView _passwordLowerCaseText;
		private TextView _privacyStatementLabel;
		private TextView _termsOfUseLabel;
		private CheckBox _termsCheckbox;
		private Button _createAccountButton;
		/// <summary>
		/// Y positions the repeat field moves between when the password field gains or loses focus;
		/// both are taken from the same GetY call in OnCreate.
		/// </summary>
		private float _currentPasswordRepeatY;
		private float _newPasswordRepeatY;
		/// <summary>
		/// Set by an IME Next action just before focus is moved in code, so the focus-loss handler
		/// that follows skips hiding the keyboard; the username and password focus handlers clear
		/// it again on every call.
		/// </summary>
		private bool _proceedingFocus = false;
		/// <summary>
		/// Backing fields for the bound properties below; each setter also updates the matching
		/// widget.
		/// </summary>
		private PasswordValidationResult _passwordValidationResult;
		private bool _usernameError;
		private bool _passwordError;
		private bool _repeatPasswordError;
		private IMvxJsonConverter _jsonConverter;

		public AccountCreationView() : base(Resource.Layout.view_account_creation)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			_headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.header_widget);
			_headerWidgetView.TitleViewGravity = GravityFlags.Center;

			_usernameLayout = (TextInputLayout) FindViewById(Resource.Id.layout_username);
			_usernameField = (EditText) FindViewById(Resource.Id.edit_username);
			_passwordLayout = (TextInputLayout) FindViewById(Resource.Id.layout_password);
			_passwordField = (EditText) FindViewById(Resource.Id.edit_password);
			_passwordRepeatLayout = (TextInputLayout) FindViewById(Resource.Id.layout_repeat_password);
			_passwordRepeatField = (EditText) FindViewById(Resource.Id.edit_repeat_password);
			_passwordRequirements = (LinearLayout) FindViewById(Resource.Id.layout_password_requirements);
			_passwordCharacterText = (TextView) FindViewById(Resource.Id.label_password_length);
			_passwordNumbersText = (TextView) FindViewById(Resource.Id.label_password_number);
			_passwordUpperCaseText = (TextView) FindViewById(Resource.Id.label_password_uppercase);
			_passwordLowerCaseText = (TextView) FindViewById(Resource.Id.label_password_lowercase);
			_privacyStatementLabel = (TextView) FindViewById(Resource.Id.label_privacystatement);
			_termsOfUseLabel = (TextView) FindViewById(Resource.Id.label_termsofuse);
			_termsCheckbox = (CheckBox) FindViewById(Resource.Id.check_termsandconditions);
			_createAccountButton = (Button) FindViewById(Resource.Id.button_createaccount);
			// Starts disabled; in this class only the restore branch at the end of OnCreate sets
			// it again.
			_createAccountButton.Enabled = false;

			_currentPasswordRepeatY = _passwordRepeatField.GetY();
			_newPasswordRepeatY = _passwordRepeatField.GetY();
			_passwordRepeatField.SetY(_newPasswordRepeatY);

			// Caps username input at the view model's UsernameMaxCharacters; SetFilters replaces
			// the whole filter array rather than adding to it.
			_usernameField.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(ViewModel.UsernameMaxCharacters) });
			// Mutate gives this field its own drawable state, so the tint does not spread to other
			// views sharing the same background drawable.
			_usernameField.Background.Mutate().SetColorFilter(Color.AliceBlue, PorterDuff.Mode.Src);

			_usernameField.FocusChange += UsernameFocusChanged;
			_passwordField.FocusChange += PasswordFocusChanged;
			_passwordRepeatField.FocusChange += PasswordRepeatFocusChanged;

			_usernameField.Background.SetColorFilter(Color.AliceBlue, PorterDuff.Mode.SrcIn);

			_usernameField.EditorAction += UsernameImeActionPerfomed;
			_passwordField.EditorAction += PasswordImeActionPerfomed;
			_passwordRepeatField.EditorAction += PasswordRepeatImeActionPerfomed;

            SetClickHandlers();

			// The bindings are applied only after every layout and label has been looked up,
			// because the bound setters write straight to those widgets and a binding may push its
			// value as soon as it is applied.
			var set = this.CreateBindingSet<AccountCreationView, AccountCreationViewModel>();
			set.Bind(this).For(p => p.LastPasswordValidationResult).To(vm => vm.LastPasswordValidationResult);
			set.Bind(this).For(p => p.UsernameError).To(vm => vm.HasUsernameError);
			set.Bind(this).For(p => p.PasswordError).To(vm => vm.HasPasswordError);
			set.Bind(this).For(p => p.RepeatPasswordError).To(vm => vm.HasRepeatPasswordError);
			set.Apply();

			var linkColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.colorCaptionText);
			// Each label turns its view-model title into a tappable span that runs the matching
			// view-model command, with the theme caption colour for the link text.
			_privacyStatementLabel.CreateClickableString(
				new string[] { ViewModel.PrivacyStatementUrlTitle },
				new ClickableSpan[] { new MvxClickableTextSpan(ViewModel.ExecutePrivacyStatementClickedCommand) },
				linkColor, linkColor);

			_termsOfUseLabel.CreateClickableString(
				new string[] { ViewModel.TermsOfUseUrlTitle },
				new ClickableSpan[] { new MvxClickableTextSpan(ViewModel.ExecuteTermsOfUseClickedCommand) },
				linkColor, linkColor);

			// The enabled flag is restored only when the activity is re-created with saved data;
			// on a fresh start the button stays disabled.
			if (bundle != null && RestoredData != null)
			{
				_createAccountButton.Enabled = RestoredData.GetBoolean(EnabledValueKey);
			}
		}

		/// <summary>
		/// Bound to HasUsernameError; true enables the layout's error slot and shows
		/// InvalidUsernameText, false clears it to an empty string.
		/// </summary>
		public bool UsernameError
		{
			get
			{
				return _usernameError;
			}
			set
			{
				_usernameError = value;
				_usernameLayout.ErrorEnabled = value;
				_usernameLayout.Error = _usernameError ? ViewModel.InvalidUsernameText : string.Empty;
			}
		}

		/// <summary>
		/// Same pattern as UsernameError, bound to HasPasswordError with InvalidPasswordText.
		/// </summary>
		public bool PasswordError
		{
			get
			{
				return _passwordError;
			}
			set
			{
				_passwordError = value;
				_passwordLayout.ErrorEnabled = value;
				_passwordLayout.Error = _passwordError ? ViewModel.InvalidPasswordText : string.Empty;
			}
		}

		/// <summary>
		/// Same pattern, bound to HasRepeatPasswordError with PasswordNotMatchText.
		/// </summary>
		public bool RepeatPasswordError
		{
			get
			{
				return _repeatPasswordError;
			}
			set
			{
				_repeatPasswordError = value;
				_passwordRepeatLayout.ErrorEnabled = value;
				_passwordRepeatLayout.Error = _repeatPasswordError ? ViewModel.PasswordNotMatchText : string.Empty;
			}
		}

		/// <summary>
		/// Bound to the view model's latest password check. A null result is stored but leaves the
		/// label colours as they were. Otherwise each of the four requirement labels is coloured by
		/// its own flag: a result with valid length but no number turns the length label to the
		/// satisfied colour and keeps the number label at the default.
		/// </summary>
		public PasswordValidationResult LastPasswordValidationResult
		{
			get
			{
				return _passwordValidationResult;
			}
			set
			{
				_passwordValidationResult = value;
				if (_passwordValidationResult != null)
				{
					SetPasswordRequirementColor(_passwordCharacterText, _passwordValidationResult.HasValidLength);
					SetPasswordRequirementColor(_passwordNumbersText, _passwordValidationResult.HasAtLeastOneNumber);
					SetPasswordRequirementColor(_passwordUpperCaseText, _passwordValidationResult.HasAtLeastOneUpercaseCharacter);
					SetPasswordRequirementColor(_passwordLowerCaseText, _passwordValidationResult.HasAtLeastOneLetter);
				}
			}
		}

		/// <summary>
		/// Stores the button state so OnCreate can restore it after the activity is re-created.
		/// </summary>
		protected override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutBoolean(EnabledValueKey, _createAccountButton.Enabled);
			base.OnSaveInstanceState(outState);
		}

		protected override bool IsSecured
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Resolves the converter on first call and caches it in _jsonConverter for later calls.
		/// </summary>
		private IMvxJsonConverter GetJsonConverter()
		{
			if (_jsonConverter == null)
			{
				_jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
			}
			return _jsonConverter;
		}

		private void SetClickHandlers()
		{
			// The header's left button routes to the view model's back command.
			_headerWidgetView.OnLeftButtonClicked += async delegate
			{
				await ViewModel?.BackCommand?.ExecuteAsync(null);
			};
		}

		//Handle the 'next' imekeyboard action, cause the native auto-focus isn't always great
		private void UsernameImeActionPerfomed(object sender, TextView.EditorActionEventArgs args)
		{
			// On Next, marks the coming focus move as made in code so UsernameFocusChanged keeps
			// the keyboard open, then moves focus to the password field; other action ids are
			// ignored.
			if (args.ActionId == ImeAction.Next)
			{
				_proceedingFocus = true;
				_passwordField.RequestFocus();
			}
		}

		private void PasswordImeActionPerfomed(object sender, TextView.EditorActionEventArgs args)
		{
			// Same as the username handler, moving on to the repeat field.
			if (args.ActionId == ImeAction.Next)
			{
				_proceedingFocus = true;
				_passwordRepeatField.RequestFocus();
			}
		}

		private void PasswordRepeatImeActionPerfomed(object sender, TextView.EditorActionEventArgs args)
		{
			// Done on the last field closes the keyboard; other action ids are ignored.
			if (args.ActionId == ImeAction.Done)
			{
				KeyboardUtilities.HideKeyboard(_passwordRepeatField, BaseContext);
			}
		}

		private void UsernameFocusChanged(object sender, View.FocusChangeEventArgs args)
		{
			// Losing focus hides the keyboard unless a Next action caused it. The flag is cleared
			// on every call, so only the one focus change right after Next is spared. For example,
			// Next on username sets the flag, username loses focus without hiding the keyboard,
			// and the flag goes back to false.
			if (!args.HasFocus && !_proceedingFocus)
			{
				KeyboardUtilities.HideKeyboard(_usernameField, BaseContext);
			}
			_proceedingFocus = false;

			if (args.HasFocus)
			{
				ViewModel?.StartEnterUsernameCommand?.Execute();
			}
			else
			{
				ViewModel?.FinishEnterUsernameCommand?.Execute();
			}
		}

		private void PasswordFocusChanged(object sender, View.FocusChangeEventArgs args)
		{
			if (!args.HasFocus && !_proceedingFocus)
			{
				KeyboardUtilities.HideKeyboard(_passwordField, BaseContext);
			}
			_proceedingFocus = false;

			if (args.HasFocus)
			{
				// While the password field has focus, the requirements panel is shown and the
				// repeat field sits at _currentPasswordRepeatY; on leaving, the panel collapses
				// with Gone and the field moves to _newPasswordRepeatY.
				_passwordRequirements.Visibility = ViewStates.Visible;
				_passwordRepeatField.SetY(_currentPasswordRepeatY);
				ViewModel?.StartEnterPasswordCommand?.Execute();
			}
			else
			{
				_passwordRequirements.Visibility = ViewStates.Gone;
				_passwordRepeatField.SetY(_newPasswordRepeatY);
				ViewModel?.FinishEnterPasswordCommand?.Execute();
			}
		}

		private void PasswordRepeatFocusChanged(object sender, View.FocusChangeEventArgs args)
		{
			// There is no _proceedingFocus check here, so leaving this field always hides the
			// keyboard.
			if (!args.HasFocus)
			{
				KeyboardUtilities.HideKeyboard(_passwordRepeatField, BaseContext);
			}

			if (args.HasFocus)
			{
				ViewModel?.StartEnterRepeatPasswordCommand?.Execute();
			}
			else
			{
				ViewModel?.FinishEnterRepeatPasswordCommand?.Execute();
			}
		}

		/// <summary>
		/// Colours both the label text and its left compound drawable, index 0 of the left, top,
		/// right, bottom array. The two colours are looked up from resources on every call, and
		/// Mutate keeps the tint from reaching other views that share the drawable.
		/// </summary>
		private void SetPasswordRequirementColor(TextView textview, bool valid)
		{
			var satisfiedColor = new Color(ContextCompat.GetColor(this, Resource.Color.mvx_clr_secondary));
			var defaultColor = new Color(ContextCompat.GetColor(this, Resource.Color.mvx_clr_primary_1));
			var color = (valid ? satisfiedColor : defaultColor);

			textview.SetTextColor(color);
			var drawable = textview.GetCompoundDrawables()[0];
			drawable.Mutate().SetColorFilter(color, PorterDuff.Mode.SrcIn);
		}
	}
}
