/*
 * Base for timesheet editors that fill a WorkingHoursEditWidgetView. Subclasses implement
 * PresentEdit, and shared helpers prefill a week of values, enable or disable days, and apply
 * translated labels with built-in fallbacks. The helpers also raise HoursChanged and
 * EditPickerShown. The generic layer casts the incoming HourEditInput to its own input type and
 * forwards both PresentEdit overloads to DoPresentEdit. GetUserInput returns the edited result in
 * that same type.
 */
using Android.OS;
using Android.Views;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation;
using System;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews.Editors
{
	public abstract class SpecificEditor : Java.Lang.Object
	{
		protected SpecificEditor(ITimesheetEditorTranslator translator) : base()
		{
			Translator = translator;
		}

		/// <summary>
		/// The Java-handle constructor leaves Translator null, so every TranslateText call on such
		/// an instance returns its default text.
		/// </summary>
		protected SpecificEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ }

		public abstract void PresentEdit(ViewGroup parent, HourEditInput input, IParcelable restorableHourWidgetState = null);
		public abstract void PresentEdit(ViewGroup parent, HourEditInput input, bool useKilometers, IParcelable restorableHourWidgetState = null);

		protected ITimesheetEditorTranslator Translator { get; private set; }

		/// <summary>
		/// A null state or widget does nothing. Each day is prefilled separately, so a missing day
		/// value is skipped without affecting the others.
		/// </summary>
		protected void PrefillTimeRegistration(Widgets.WorkingHoursEditWidgetView widget, Widgets.WorkingHoursEditWidget.InputState.WeekInputState state)
		{
			if (null == state || null == widget)
				return;
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Monday, state.Monday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Tuesday, state.Tuesday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Wednesday, state.Wednesday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Thursday, state.Thursday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Friday, state.Friday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Saturday, state.Saturday);
			PrefillDay(widget, Widgets.WorkingHoursEditWidget.HourEditDay.Sunday, state.Sunday);
		}

		/// <summary>
		/// An empty days list leaves the widget unchanged. EnableDays below follows the same
		/// pattern.
		/// </summary>
		protected void DisableDays(Widgets.WorkingHoursEditWidgetView widget, params Widgets.WorkingHoursEditWidget.HourEditDay[] days)
		{
			if (null == widget)
				return;
			foreach (var day in days)
				widget.DisableDay(day);
		}

		protected void EnableDays(Widgets.WorkingHoursEditWidgetView widget, params Widgets.WorkingHoursEditWidget.HourEditDay[] days)
		{
			if (null == widget)
				return;
			foreach (var day in days)
				widget.EnableDay(day);
		}

		/// <summary>
		/// Raised only through RaiseHoursChanged, which subclasses call. The null-conditional
		/// invoke makes raising with no subscribers a no-op.
		/// </summary>
		public event EventHandler HoursChanged;

		private void PrefillDay(Widgets.WorkingHoursEditWidgetView widget, Widgets.WorkingHoursEditWidget.HourEditDay day, Widgets.WorkingHoursEditWidget.InputState.DayValue value)
		{
			if (null == widget || null == value)
				return;
			// A day counts as empty when hours and minutes are both zero or below and kilometers
			// is not positive. For example, 0h 0m 0km is skipped, while 0h 0m 5km is prefilled.
			var isEmpty = value.Hours <= 0 && value.Minutes <= 0 && !(value.Kilometers > 0);
			if (isEmpty)
				return;
			// Empty days are never marked visited and keep whatever value the widget already had.
			widget.MarkVisited(day);
			widget.SetSelectedTimeOnFirstDaySelection(true);
			widget.SetDayValue(day, value, true);
		}

		protected void RaiseHoursChanged()
		{
			HoursChanged?.Invoke(this, new EventArgs());
		}

		public event EventHandler EditPickerShown;

		protected void RaiseEditPickerShown()
		{
			EditPickerShown?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Has the EventHandler signature so it can be subscribed directly to a widget event. It
		/// re-raises that event as EditPickerShown with this editor as sender.
		/// </summary>
		protected void OnEditPickerShown(object sender, EventArgs e)
		{
			RaiseEditPickerShown();
		}

		/// <summary>
		/// Falls back to defaultText when there is no translator or the translation is null or
		/// empty.
		/// </summary>
		protected string TranslateText(TimesheetEditorTexts textIdentifier, string defaultText)
		{
			if (null == Translator)
				return defaultText;
			var translation = Translator.Translate(textIdentifier);
			return !string.IsNullOrEmpty(translation) ? translation : defaultText;
		}

		protected void ApplyTranslations(Widgets.WorkingHoursEditWidgetView hourEditWidget)
		{
			if (null == hourEditWidget)
				return;
			var dayTranslations = new Widgets.WorkingHoursEditWidget.MultiLingual.DayTranslations();
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Monday, TranslateText(TimesheetEditorTexts.MondayText, "ma"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Tuesday, TranslateText(TimesheetEditorTexts.TuesdayText, "di"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Wednesday, TranslateText(TimesheetEditorTexts.WednesdayText, "wo"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Thursday, TranslateText(TimesheetEditorTexts.ThursdayText, "do"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Friday, TranslateText(TimesheetEditorTexts.FridayText, "vr"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Saturday, TranslateText(TimesheetEditorTexts.SaturdayText, "za"));
			dayTranslations.SetDayTranslation(Widgets.WorkingHoursEditWidget.HourEditDay.Sunday, TranslateText(TimesheetEditorTexts.SundayText, "zo"));
			dayTranslations.KilometerAbbreviationTranslation = TranslateText(TimesheetEditorTexts.KilometerAbbreviationText, "km");
			hourEditWidget.SetDayTranslations(dayTranslations);
			hourEditWidget.Title = TranslateText(TimesheetEditorTexts.SelectADayForEditText, "selecteer een dag");
			// The message key depends on UseKilometers, so that property must be set on the widget
			// before this call.
			hourEditWidget.DisabledInfoText = TranslateText(hourEditWidget.UseKilometers ? TimesheetEditorTexts.KilometerIsDisabledText : TimesheetEditorTexts.HourIsDisabledText,
				"Volgens onze administratie kun je geen uren schrijven op deze dag. Klopt dit niet? Neem dan contact op met je intercedent.");
		}
	}

	/// <summary>
	/// Bridges the untyped PresentEdit entry points to a typed DoPresentEdit for one HourEditInput
	/// subtype.
	/// </summary>
	public abstract class SpecificEditor<T> : SpecificEditor where T : HourEditInput
	{
		public override void PresentEdit(ViewGroup parent, HourEditInput input, IParcelable restorableHourWidgetState = null)
		{
			// The as cast yields null when input is a different HourEditInput subtype.
			// DoPresentEdit then receives null instead of an exception being thrown. This overload
			// always passes false for kilometers.
			DoPresentEdit(parent, input as T, restorableHourWidgetState, false);
		}

		public override void PresentEdit(ViewGroup parent, HourEditInput input, bool useKilometers, IParcelable restorableHourWidgetState = null)
		{
			DoPresentEdit(parent, input as T, restorableHourWidgetState, useKilometers);
		}

		protected SpecificEditor(ITimesheetEditorTranslator translator) : base(translator)
		{}

		protected SpecificEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{ }

		/// <summary>
		/// Receives the cast input, which may be null. It also receives an optional saved widget
		/// state to restore and the kilometers flag chosen by the calling overload.
		/// </summary>
		protected abstract void DoPresentEdit(ViewGroup parent, T input, IParcelable restorableHourWidgetState = null, bool useKilometers = false);
		public abstract T GetUserInput();
	}
}
