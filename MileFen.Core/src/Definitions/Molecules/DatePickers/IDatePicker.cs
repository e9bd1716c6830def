/*
 * Date picker with a nullable selected date, so "no date" is a valid value, plus hint, error and
 * success texts, a content state, and images for the clear and select buttons.
 */
using System;
using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.DatePickers
{
    public interface IDatePicker
    {
        string HintText { get; set; }
        string TextError { get; set; }
        string TextSuccess { get; set; }
        DateTime? SelectedDate { get; set; }
        DatePickerContentState ContentState { get; set; }
        Color HintTextColor { get; set; }
        Color ImageButtonTintColor { get; set; }
        bool HasClearOption { get; set; }
        string ImageResourceClearValue { get; set; }
        string ImageResourceSelectValue { get; set; }
        /// <summary>
        /// An Action property, not an event, so each assignment replaces any earlier handler.
        /// </summary>
        Action FocusRequested { get; set; }
    }
}
