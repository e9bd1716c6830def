/*
 * Wraps a numeric password EditText and keeps _pincode in step with it. Each text change is
 * reduced to at most PincodeLength digits, written back into the EditText if that changed
 * anything, then stored with a property-change notice. Whenever the stored value has full length,
 * the keyboard may be hidden and PincodeCompleteCommand runs. ContentState picks the border color,
 * and every accepted edit clears the Error state.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.PincodeFields;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.PincodeFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.PincodeFields
{
    /// <summary>
    /// A digits-only input for a pincode: keeps the entered digits in Pincode and runs
    /// PincodeCompleteCommand once PincodeLength digits are entered. BlockInput ignores typing.
    /// </summary>
    public class PincodeField : Container, IPincodeField
    {
        /// <summary>
        /// Both the Pincode setter and OnTextChanged cut input to this many digits.
        /// </summary>
        public const int PincodeLength = 4;

        private EditText _editText;
        /// <summary>
        /// Never null: it starts empty, and the setter turns null into an empty string.
        /// </summary>
        private string _pincode = string.Empty;
        private PincodeFieldContentState _contentState;

        public PincodeField(Context context) : base(context) { }
        protected PincodeField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public PincodeField(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public EditText EditText => _editText;

        public string Pincode
        {
            get => _pincode;
            set
            {
                // Non-digits are dropped before the length cut. For example, "12a345" gives
                // "12345" and then "1234".
                _pincode = new string((value ?? string.Empty).Where(char.IsDigit).Take(PincodeLength).ToArray());
                // The EditText is written only when it differs, because writing fires TextChanged.
                // That event runs OnTextChanged, which can execute PincodeCompleteCommand when
                // four digits are set.
                if (_editText != null && _editText.Text != _pincode) _editText.Text = _pincode;
            }
        }

        public int ErrorStateDuration { get; set; } = 1000;
        public bool ShouldHideKeyboard { get; set; }
        public bool BlockInput { get; set; }

        public PincodeFieldContentState ContentState
        {
            get => _contentState;
            set
            {
                _contentState = value;
                // The Error state borrows DotErrorColor for the border; every other state uses
                // BorderIdleColor.
                BorderColor = value == PincodeFieldContentState.Error ? DotErrorColor : BorderIdleColor;
            }
        }

        public Color DotEmptyColor { get; set; }
        public Color DotFilledColor { get; set; }
        public Color DotErrorColor { get; set; }
        public Color DigitBackgroundColor { get; set; }
        public Color BorderIdleColor { get; set; }
        public Color BorderActiveColor { get; set; }
        public IMvxAsyncCommand PincodeCompleteCommand { get; set; }

        /// <summary>
        /// The new modifier hides the base method, so this runs only through a PincodeField-typed
        /// reference; a call through a View reference focuses the container itself.
        /// </summary>
        public new void RequestFocus() => _editText.RequestFocus();

        public override void ClearFocus()
        {
            // Focus sits on the inner EditText, so it is cleared first; the null check covers a
            // call made before the EditText exists.
            _editText?.ClearFocus();
            base.ClearFocus();
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            PaddingTop = PincodeFieldStyles.PincodeFieldStyle.PaddingTop;
            PaddingBottom = PincodeFieldStyles.PincodeFieldStyle.PaddingBottom;
            PaddingLeft = PincodeFieldStyles.PincodeFieldStyle.PaddingLeft;
            PaddingRight = PincodeFieldStyles.PincodeFieldStyle.PaddingRight;
            DotEmptyColor = PincodeFieldStyles.PincodeFieldStyle.DotEmptyColor;
            DotFilledColor = PincodeFieldStyles.PincodeFieldStyle.DotFilledColor;
            DotErrorColor = PincodeFieldStyles.PincodeFieldStyle.DotErrorColor;
            DigitBackgroundColor = PincodeFieldStyles.PincodeFieldStyle.DigitBackgroundColor;
            BorderIdleColor = PincodeFieldStyles.PincodeFieldStyle.BorderIdleColor;
            BorderActiveColor = PincodeFieldStyles.PincodeFieldStyle.BorderActiveColor;
            _editText = new EditText(Context)
            {
                InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            _editText.TextChanged += OnTextChanged;
            AddView(_editText);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = _editText.Text ?? string.Empty;
            // With BlockInput on, the text is reverted to the last accepted value. That write
            // fires TextChanged again, and the nested call stops here because the text now equals
            // _pincode.
            if (BlockInput)
            {
                if (text != _pincode) _editText.Text = _pincode;
                return;
            }
            var digits = new string(text.Where(char.IsDigit).Take(PincodeLength).ToArray());
            // Writing the filtered text fires TextChanged again, and the nested call does the
            // storing and completion with clean text, so this call returns. For example, "12345"
            // is rewritten to "1234".
            if (digits != text)
            {
                _editText.Text = digits;
                return;
            }
            if (_pincode != digits)
            {
                _pincode = digits;
                NotifyPropertyChanged(nameof(Pincode));
            }
            // This runs on every accepted change event, even one that leaves the digits unchanged,
            // and it resets the border to BorderIdleColor.
            if (_contentState == PincodeFieldContentState.Error) ContentState = PincodeFieldContentState.Normal;
            // This fires on every accepted event while four digits are held, not only on reaching
            // four, so a programmatic Pincode set of four digits also runs the command.
            if (_pincode.Length == PincodeLength)
            {
                if (ShouldHideKeyboard)
                {
                    (Context.GetSystemService(Context.InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(_editText.WindowToken, HideSoftInputFlags.None);
                }
                // The command is started but not awaited, so the handler returns at once.
                PincodeCompleteCommand?.ExecuteAsync();
            }
        }
    }
}
