/*
 * Shows the hour edit widget for a non-billable line and reads it back. The base class calls
 * DoPresentEdit to build the widget inside a given parent. The widget is filled either from a
 * saved widget state or from the input's time registration, and each change is reported as an
 * hours change. GetUserInput copies the widget's current entries into the same input object it was
 * given. GetHourInputWidgetParcelableState hands out the widget's state so a rebuilt screen can
 * pass it back into DoPresentEdit.
 */
using System;
using Android.OS;
using Android.Views;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews.Editors
{
    /// <summary>
    /// Editor of a non-billable (other hours) line: the hour edit widget in its non-billable style.
    /// </summary>
    public class NonBillableEditor : SpecificEditor<NonBillableHourEditInput>
    {
        /// <summary>
        /// Kept from the last DoPresentEdit so GetUserInput returns that same object with its time
        /// registration replaced.
        /// </summary>
        private NonBillableHourEditInput _input;
        private WorkingHoursEditWidgetView _hourWidget;

        public NonBillableEditor(ITimesheetEditorTranslator translator) : base(translator)
        {
        }

        public NonBillableEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void DoPresentEdit(ViewGroup parent, NonBillableHourEditInput input, IParcelable restorableHourWidgetState = null, bool useKilometers = false)
        {
            // The input is stored before the null check, so without a parent GetUserInput still
            // returns it, unchanged, because no widget exists.
            _input = input;
            if (parent == null || input == null)
                return;
            _hourWidget = new WorkingHoursEditWidgetView(parent.Context);
            _hourWidget.UseKilometers = useKilometers;
            ApplyTranslations(_hourWidget);
            _hourWidget.SetEditStyle(HourEditStyle.NonBillable);
            parent.AddView(_hourWidget);
            // A saved widget state wins over the input's registration, so entries typed before the
            // screen was rebuilt are not replaced by the stored line.
            if (restorableHourWidgetState != null)
                _hourWidget.RestoreParcelableState(restorableHourWidgetState);
            else
                PrefillTimeRegistration(_hourWidget, input.TimeRegistration);
            _hourWidget.InputChanged += (sender, e) => RaiseHoursChanged();
            _hourWidget.EditPickerShown += OnEditPickerShown;
        }

        public override NonBillableHourEditInput GetUserInput()
        {
            if (_input != null && _hourWidget != null)
                _input.TimeRegistration = _hourWidget.GetCurrentInput();
            return _input;
        }

        public IParcelable GetHourInputWidgetParcelableState()
        {
            // Null while no widget has been built.
            return _hourWidget?.GetParcelableInstanceState();
        }
    }
}
