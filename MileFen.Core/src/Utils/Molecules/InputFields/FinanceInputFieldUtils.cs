/*
 * Supports a money entry made of two input fields, a whole-number part on the left and cents on
 * the right. UpdateText filters each edit to digits only. GetAmount joins the two texts into a
 * decimal, and SetAmount splits a decimal back into them through ExtractInteger and
 * ExtractFraction, which both round to two places first. The format helpers add or strip the comma
 * and padding depending on whether the pair is being edited. The interaction-state helpers make
 * the pair look like one field.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MileFen.Core.Definitions.Molecules.InputFields;
using MileFen.Core.Enums;

namespace MileFen.Core.Utils.Molecules.InputFields;

public static class FinanceInputFieldUtils
{
    public static string UpdateText(string currentText, int index, int length, string? replacementString, int maxDigits)
    {
        // Applies the edit as a replacement of length characters at index; if the result is not
        // all digits within the limit, the whole edit is rejected and the old text is returned.
        var builder = currentText.Substring(0, index) + replacementString + currentText.Substring(index + length);
        // A maxDigits of 0 means no length limit; for example, 3 allows "" up to "999" but not
        // "1000".
        var pattern = maxDigits == 0 ? "^[0-9]*?$" : $"^[0-9]{{0,{maxDigits.ToString()}}}?$";

        if (Regex.IsMatch(builder, pattern))
        {
            return builder;
        }

        return currentText;
    }

    public static decimal GetAmount(string integerText, string fractionText)
    {
        var cleanInputInteger = CleanInputString(integerText);
        var cleanInputFraction = CleanInputString(fractionText);

        // Example: "12" and "5" become "12.5", so a one-digit fraction reads as tenths, not cents.
        var stringToConvert = cleanInputInteger + CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator +
                              cleanInputFraction;

        if (TryConvertToDecimal(stringToConvert, out var result))
        {
            return result;
        }

        return decimal.Zero;
    }

    public static bool SetAmount(IInputField leftInputField, IInputField rightInputField, decimal value)
    {
        // Zero and negative values write nothing and return false, leaving both fields as they
        // were.
        if (value > decimal.Zero)
        {
            leftInputField.Text = ExtractInteger(value).ToString("D");
            // D2 pads the cents, so 12.345 rounds to 12.35 and gives "12" and "35", and 9.999
            // rounds to 10.00 and gives "10" and "00".
            rightInputField.Text = ExtractFraction(value).ToString("D2");
            return true;
        }

        return false;
    }

    public static decimal RoundToTwoDecimals(decimal value)
    {
        return Math.Round(value, 2, MidpointRounding.AwayFromZero);
    }

    public static int ExtractInteger(decimal value)
    {
        if (value > decimal.Zero)
        {
            var roundedValue = RoundToTwoDecimals(value);
            return (int)Math.Floor(roundedValue);
        }

        return 0;
    }

    public static int ExtractFraction(decimal value)
    {
        if (value > decimal.Zero)
        {
            var roundedValue = RoundToTwoDecimals(value);
            // Rounding first keeps this in 0 to 99: 3.456 becomes 3.46, 3.46 minus 3 is 0.46, and
            // 0.46 times 100 is 46.
            var fraction = decimal.Subtract(roundedValue, Math.Floor(roundedValue)) * new decimal(100);
            return (int)fraction;
        }

        return 0;
    }

    public static string FormatAmount(decimal amount)
    {
        // Invariant F2 always gives a dot, which is then swapped for a comma, so 1234.5 becomes
        // "1234,50" with no grouping separators.
        return amount.ToString("F2", CultureInfo.InvariantCulture).Replace('.', ',');
    }

    public static string FormatAmount(string amount)
    {
        if (string.IsNullOrEmpty(amount))
        {
            return string.Empty;
        }

        if (TryConvertToDecimal(amount, out var result))
        {
            return FormatAmount(result);
        }

        return string.Empty;
    }

    public static bool TryConvertToDouble(string? value, out double result)
    {
        if (string.IsNullOrEmpty(value))
        {
            // Null or empty input counts as a successful parse of zero, not as a failure.
            result = 0.0;
            return true;
        }

        // A comma is accepted as the decimal separator by turning it into the invariant dot before
        // parsing.
        var stringToConvert = value.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
        if (double.TryParse(stringToConvert, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return true;
        return false;
    }

    public static bool TryConvertToDecimal(string? value, out decimal result)
    {
        if (string.IsNullOrEmpty(value))
        {
            result = 0;
            return true;
        }

        var stringToConvert = value.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
        if (decimal.TryParse(stringToConvert, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return true;
        return false;
    }

    public static string FormatInputLeft(string? text, InputFieldInteractionState interactionState)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Outside editing, the integer part shows a trailing comma, "12" becomes "12,"; while
            // editing, the comma is removed so only digits remain.
            if (interactionState != InputFieldInteractionState.Active && text.Length > 0 && !text.Contains(','))
            {
                text += ",";
            }
            else if (interactionState == InputFieldInteractionState.Active && text.Contains(','))
            {
                text = text.Replace(",", "");
            }
        }

        // Null or empty text is returned unchanged.
        return text;
    }

    public static string FormatInputRight(string? text, InputFieldInteractionState interactionState)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // Outside editing, a single cents digit is padded on the right, "5" becomes "50",
            // matching how GetAmount reads it as tenths.
            if (interactionState != InputFieldInteractionState.Active && text.Length == 1)
            {
                text += "0";
            }
        }

        return text;
    }

    public static InputFieldInteractionState GetInteractionState(IInputField leftInputField,
        IInputField rightInputField)
    {
        if (leftInputField.InteractionState == rightInputField.InteractionState)
        {
            return leftInputField.InteractionState;
        }

        // When the states differ, Active on either side wins; any other mismatch, such as Idle
        // with ReadOnly, reports Idle.
        if (leftInputField.InteractionState == InputFieldInteractionState.Active ||
            rightInputField.InteractionState == InputFieldInteractionState.Active)
        {
            return InputFieldInteractionState.Active;
        }

        return InputFieldInteractionState.Idle;
    }

    public static void SetInteractionState(IInputField leftInputField, IInputField rightInputField,
        InputFieldInteractionState value)
    {
        switch (value)
        {
            case InputFieldInteractionState.Idle:
            case InputFieldInteractionState.ReadOnly:
                leftInputField.InteractionState = value;
                rightInputField.InteractionState = value;
                break;
            // Active makes only the left field active and sets the right one to Idle; any value
            // not listed here changes neither field.
            case InputFieldInteractionState.Active:
                leftInputField.InteractionState = value;
                rightInputField.InteractionState = InputFieldInteractionState.Idle;
                break;
        }
    }

    private static string CleanInputString(string? input)
    {
        input = string.IsNullOrEmpty(input) ? "0" : input;
        // Strips every non-digit, so "1.234" becomes "1234", and input with no digits at all
        // becomes "0".
        var cleanInput = Regex.Replace(input, @"\D+", string.Empty);
        cleanInput = string.IsNullOrEmpty(cleanInput) ? "0" : cleanInput;
        return cleanInput;
    }
}
