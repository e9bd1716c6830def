/*
 * Fills a parent layout with the editor of a billable line. It shows department and project
 * spinners when the template offers more than one of either, then an hour edit widget limited to
 * the placement's valid days. The same input object is kept and changed by the spinners.
 * GetUserInput copies the widget's hours into it. ValidateCurrentPreselection checks the
 * department and project choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.UIDefinitions;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews.Editors
{
    /// <summary>
    /// Editor of a billable line: department and project choices (when the template has them)
    /// above the hour edit widget. A changed choice raises PreSelectionChanged.
    /// </summary>
    public class BillableEditor : SpecificEditor<BillableHourEditInput>
    {
        private BillableHourEditInput _input;
        private WorkingHoursEditWidgetView _hourWidget;

        public event EventHandler PreSelectionChanged;

        public BillableEditor(ITimesheetEditorTranslator translator) : base(translator)
        {
        }

        public BillableEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void DoPresentEdit(ViewGroup parent, BillableHourEditInput input, IParcelable restorableHourWidgetState = null, bool useKilometers = false)
        {
            // Stored before the null check, so GetUserInput returns this input even when nothing
            // could be built.
            _input = input;
            if (parent == null || input == null)
                return;
            var context = parent.Context;
            var departments = input.BillableTemplate?.Departments ?? new List<InvoiceDepartment>();
            var projects = input.BillableTemplate?.Projects ?? new List<InvoiceProject>();
            // The default choice is the option marked IsDefault, otherwise the only option,
            // otherwise none. With departments A and B and neither marked default, nothing is
            // selected and the user has to pick.
            if (input.SelectedDepartment == null)
                input.SelectedDepartment = departments.FirstOrDefault(d => d.IsDefault) ?? (departments.Count == 1 ? departments[0] : null);
            if (input.SelectedProject == null)
                input.SelectedProject = projects.FirstOrDefault(p => p.IsDefault) ?? (projects.Count == 1 ? projects[0] : null);
            // A single option is already selected above, so a spinner appears only when there are
            // two or more.
            if (departments.Count > 1)
                parent.AddView(CreateChoice(context, TranslateText(TimesheetEditorTexts.SelectADeparment, "afdeling"), departments, input.SelectedDepartment, d => input.SelectedDepartment = d));
            if (projects.Count > 1)
                parent.AddView(CreateChoice(context, TranslateText(TimesheetEditorTexts.SelectAProject, "project"), projects, input.SelectedProject, p => input.SelectedProject = p));

            _hourWidget = new WorkingHoursEditWidgetView(context);
            _hourWidget.UseKilometers = useKilometers;
            ApplyTranslations(_hourWidget);
            _hourWidget.SetEditStyle(HourEditStyle.Billabe);
            parent.AddView(_hourWidget);
            // Days the placement does not offer for this template cannot be filled in.
            var validDays = input.Placement?.GetValidDays(input.BillableTemplate, input.SelectedDepartment, input.SelectedProject);
            // HourEditDay values are cast through int to ValidDay, so both enums must use the same
            // number for each day. Every day not found among the valid days is disabled.
            if (validDays != null)
                DisableDays(_hourWidget, Enum.GetValues<HourEditDay>().Where(day => !validDays.Contains((ValidDay)(int)day)).ToArray());
            // A saved widget state takes precedence over the registration, so edits in progress
            // survive rebuilding the editor.
            if (restorableHourWidgetState != null)
                _hourWidget.RestoreParcelableState(restorableHourWidgetState);
            else
                PrefillTimeRegistration(_hourWidget, input.TimeRegistration);
            _hourWidget.InputChanged += (sender, e) => RaiseHoursChanged();
            _hourWidget.EditPickerShown += OnEditPickerShown;
        }

        private View CreateChoice<TOption>(Android.Content.Context context, string label, List<TOption> options, TOption selected, Action<TOption> select) where TOption : class
        {
            var layout = new LinearLayout(context) { Orientation = Android.Widget.Orientation.Vertical };
            layout.AddView(new TextView(context) { Text = label });
            var spinner = new Spinner(context);
            spinner.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, options.Select(o => o.ToString()).ToList());
            // IndexOf gives -1 when nothing is selected, and the spinner then keeps showing its
            // first row.
            var selectedIndex = options.IndexOf(selected);
            if (selectedIndex >= 0)
                spinner.SetSelection(selectedIndex);
            // Each pick writes the option into the input at once and then raises
            // PreSelectionChanged.
            spinner.ItemSelected += (sender, e) =>
            {
                select(options[e.Position]);
                PreSelectionChanged?.Invoke(this, EventArgs.Empty);
            };
            layout.AddView(spinner);
            return layout;
        }

        /// <summary>
        /// Valid when a department and a project are chosen wherever the template offers them.
        /// </summary>
        public bool ValidateCurrentPreselection()
        {
            if (_input == null)
                return false;
            // A null template or list counts as none, so no selection is required for it. For
            // example, two departments with none selected gives false.
            var hasDepartments = _input.BillableTemplate?.Departments?.Count > 0;
            var hasProjects = _input.BillableTemplate?.Projects?.Count > 0;
            return (!hasDepartments || _input.SelectedDepartment != null) && (!hasProjects || _input.SelectedProject != null);
        }

        public override BillableHourEditInput GetUserInput()
        {
            // Copies the widget's current hours into the input first, so the returned input
            // carries the latest edits.
            if (_input != null && _hourWidget != null)
                _input.TimeRegistration = _hourWidget.GetCurrentInput();
            return _input;
        }

        public IParcelable GetHourInputWidgetParcelableState()
        {
            // Null until DoPresentEdit has built the widget. The saved state can be passed back as
            // restorableHourWidgetState.
            return _hourWidget?.GetParcelableInstanceState();
        }
    }
}
