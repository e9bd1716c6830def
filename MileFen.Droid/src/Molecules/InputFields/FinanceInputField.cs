/*
 * Splits a decimal amount across two numeric input fields, whole units on the left and a two-digit
 * fraction on the right, with a comma label between them. Amount reads both fields' text with the
 * invariant culture and treats an empty field as zero. Writing Amount puts the truncated whole
 * part and the rounded hundredths back into the two fields. InteractionState is passed to both
 * fields, but Active reaches only the left one. Every property except MaxDigits reads the child
 * fields created in ConstructComponent, so those properties need it to have run first.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.MultiLineInputFields;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

namespace MileFen.Droid.Source.Molecules.InputFields
{
    /// <summary>
    /// An amount input: whole units in the left field, cents (two digits) in the right one;
    /// Amount combines them.
    /// </summary>
    public class FinanceInputField : Container, IFinanceInputField
    {
        private InputField _leftInputField;
        private InputField _rightInputField;
        private InputFieldInteractionState _interactionState;

        public FinanceInputField(Context context) : base(context) { }
        protected FinanceInputField(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public FinanceInputField(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public int MaxDigits { get; set; } = 7;
        public StateStyling LeftStateStyling => _leftInputField.StateStyling;
        public StateStyling RightStateStyling => _rightInputField.StateStyling;
        public IInputField LeftInputField => _leftInputField;
        public IInputField RightInputField => _rightInputField;

        public decimal Amount
        {
            get
            {
                // If the text does not parse as an integer, TryParse leaves units at 0, so the
                // whole part counts as zero instead of throwing.
                decimal.TryParse(string.IsNullOrEmpty(_leftInputField.Text) ? "0" : _leftInputField.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var units);
                // The right text is padded with zeros and cut to two digits, so it reads as
                // hundredths: "5" becomes "50" (0.50), "123" becomes "12" (0.12), and "05" becomes
                // 5 (0.05).
                decimal.TryParse(string.IsNullOrEmpty(_rightInputField.Text) ? "0" : _rightInputField.Text.PadRight(2, '0').Substring(0, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out var cents);
                // For example, a left field of "12" and a right field of "05" give 12 + 5 / 100 =
                // 12.05.
                return units + cents / 100m;
            }
            set
            {
                // Truncate drops the fraction toward zero, so 12.345 gives 12.
                var units = decimal.Truncate(value);
                _leftInputField.Text = units.ToString(CultureInfo.InvariantCulture);
                // The remaining fraction is scaled to hundredths and rounded with the decimal
                // default, which rounds halves to even: 12.345 gives 0.345 × 100 = 34.5, which
                // rounds to 34 and is written as "34".
                _rightInputField.Text = ((int)Math.Round((value - units) * 100)).ToString("00", CultureInfo.InvariantCulture);
            }
        }

        public InputFieldInteractionState InteractionState
        {
            get => _interactionState;
            set
            {
                _interactionState = value;
                _leftInputField.InteractionState = value;
                // An Active state goes only to the left field and the right field shows Idle, so
                // only one part looks active at a time.
                _rightInputField.InteractionState = value == InputFieldInteractionState.Active ? InputFieldInteractionState.Idle : value;
            }
        }

        public void HideKeyboard()
        {
            _leftInputField.HideKeyboard();
            _rightInputField.HideKeyboard();
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            SetGravity(GravityFlags.Bottom);
            Padding = 0;
            Spacing = 5;
            // Both fields have zero width with weights 3 and 1, so they share the row's width 3:1.
            _leftInputField = new InputField(Context) { InputType = InputFieldInputType.NumberOnly, LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 3) };
            _rightInputField = new InputField(Context) { InputType = InputFieldInputType.NumberOnly, LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            AddView(_leftInputField);
            // The comma label sits between the fields as the separator that Amount assumes when it
            // reads the right text as a fraction.
            AddView(new BodyLTextField(Context) { Text = "," });
            AddView(_rightInputField);
        }
    }
}
