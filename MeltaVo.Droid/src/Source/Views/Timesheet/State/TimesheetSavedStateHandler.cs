/*
 * Saves an in-progress timesheet line edit into an Android Bundle and rebuilds it later as an
 * UnsavedLineEditState. Store reads the current billable and non-billable inputs from a
 * TimesheetLineEditor and writes an overall editing flag. It then writes a billable section and a
 * non-billable section, each guarded by its own flag, with complex values written as JSON strings
 * and the hour-input widget state as a parcelable. Load reads the same keys from RestoredData,
 * billable first, so where both sections share a key, the values loaded by the non-billable
 * section replace the billable ones.
 */
using System;
using Android.OS;
using Android.Runtime;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Views.Timesheet.Popup;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;

namespace MeltaVo.Droid.Source.Views.Timesheet.State
{
    public class TimesheetSavedStateHandler : Java.Lang.Object
    {
        /// <summary>
        /// This tag is only used to log a failure while reading back the widget parcelable.
        /// </summary>
        private const string LogTag = "TimesheetSavedStateHandler";

        /// <summary>
        /// Store and Load must use the same key for each value. If a key's text changes, state
        /// saved under the old text is no longer found, and that field loads as its default.
        /// </summary>
        private const string StateKeyIsEdittingAtAll = "TimesheetSavedStateManager_IsEdittingAtAll";
        private const string StateKeyIsEdittingBillable = "TimesheetSavedStateManager_IsEdittingBillableLineOrNot";
        private const string StateKeyIsEdittingNonBillable = "TimesheetSavedStateManager_IsEdittingNonBillableLineOrNot";
        /// <summary>
        /// The placement and new-line keys are written by both the billable and the non-billable
        /// section. When both inputs are non-null, the values written second, the non-billable
        /// ones, are the ones kept.
        /// </summary>
        private const string StateKeyEditPlacement = "TimesheetSavedStateManager_EdittingForPlacement";
        private const string StateKeyWasEdittingNewLine = "TimesheetSavedStateManager_IsEdittingNewLine";
        private const string StateKeyIsEdittingKilometers = "TimesheetSavedStateManager_IsEdittingKilometers";
        private const string StateKeyOtherHoursLineTemplate = "TimesheetSavedStateManager_OtherHoursTemplate";
        private const string StateKeyEditWorkingHoursTemplate = "TimesheetSavedStateManager_WorkingHoursTemplate";
        private const string StateKeySelectedDepartment = "TimesheetSavedStateManager_StoredSelectedDepartment";
        private const string StateKeySelectedProject = "TimesheetSavedStateManager_StoredSelectedProject";
        private const string StateKeySelectedNonBillableHourType = "TimesheetSavedStateManager_StoredSelectedNonBillableHourType";
        private const string StateKeyHoursHourInputWidgetParcelableState = "TimesheetSavedStateManager_HourEditWidgetParcelableState";

        /// <summary>
        /// This is the editor that Store reads. It stays null after the runtime constructor, and
        /// then Store records only a false editing flag.
        /// </summary>
        private TimesheetLineEditor lineEditor;

        public TimesheetSavedStateHandler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            
        }

        public TimesheetSavedStateHandler(TimesheetLineEditor lineEditor)
        {
            this.lineEditor = lineEditor;
        }

        /// <summary>
        /// The overall flag is written even when it is false, so Load can stop early. Both sections
        /// receive the same widget parcelable, and a section whose input is null writes only its
        /// own false flag.
        /// </summary>
        public void Store(Bundle bundle)
        {
            var isEditting = lineEditor != null && lineEditor.IsEditting;
            bundle.PutBoolean(StateKeyIsEdittingAtAll, isEditting);
            if (isEditting && this.lineEditor != null)
            {
                StoreBillableState(bundle, this.lineEditor.GetCurrentBillableInput(), this.lineEditor.GetHoursWidgetStateParcelable());
                StoreNonBillableState(bundle, this.lineEditor.GetCurrentNonBillableInput(), this.lineEditor.GetHoursWidgetStateParcelable());
            }
        }

        /// <summary>
        /// If the input is null, only the false flag is written. Otherwise this writes the new-line
        /// flag, a kilometer flag, the placement and the template as JSON, the department and
        /// project when they are set, and the widget state.
        /// </summary>
        private void StoreBillableState(Bundle bundle, BillableHourEditInput billableEdit, IParcelable hourEditWidgetState)
        {
            var isEdittingBillableLine = billableEdit != null;
            bundle.PutBoolean(StateKeyIsEdittingBillable, isEdittingBillableLine);
            if (!isEdittingBillableLine)
            {
                return;
            }

            bundle.PutBoolean(StateKeyWasEdittingNewLine, billableEdit.IsNewLine);
            // The template's concrete type is kept as this flag because Load uses it to choose
            // which class the template JSON is read into. For example, a Kilometers template
            // stores true and comes back as a KilometersLineTemplate.
            bundle.PutBoolean(StateKeyIsEdittingKilometers, billableEdit.BillableTemplate.TemplateType == Core.Model.Timesheet.Templates.LineTemplateType.Kilometers);

            bundle.PutString(StateKeyEditPlacement, this.Serialize(billableEdit.Placement));
            bundle.PutString(StateKeyEditWorkingHoursTemplate, this.Serialize(billableEdit.BillableTemplate));
            
            // The department and project keys are written only when set, so an unset selection
            // loads back as null.
            if (billableEdit.SelectedDepartment != null)
            {
                bundle.PutString(StateKeySelectedDepartment, this.Serialize(billableEdit.SelectedDepartment));
            }

            if (billableEdit.SelectedProject != null)
            {
                bundle.PutString(StateKeySelectedProject, this.Serialize(billableEdit.SelectedProject));
            }

            //hours widget stuff..
            StoreHourInputWidgetParcelableState(bundle, hourEditWidgetState);
        }

        /// <summary>
        /// This mirrors the billable section but writes no kilometer flag; Load forces that flag to
        /// false for non-billable edits. The selected hour type is written only when one is chosen.
        /// </summary>
        private void StoreNonBillableState(Bundle bundle, NonBillableHourEditInput nonBillableEdit, IParcelable hourEditWidgetState)
        {
            var isEdittingNonBillableLine = nonBillableEdit != null;
            bundle.PutBoolean(StateKeyIsEdittingNonBillable, isEdittingNonBillableLine);
            if (!isEdittingNonBillableLine)
            {
                return;
            }

            bundle.PutBoolean(StateKeyWasEdittingNewLine, nonBillableEdit.IsNewLine);
            bundle.PutString(StateKeyEditPlacement, this.Serialize(nonBillableEdit.Placement));
            bundle.PutString(StateKeyOtherHoursLineTemplate, this.Serialize(nonBillableEdit.NonBillableTemplate));

            if (nonBillableEdit.SelectedTemplate != null)
            {
                bundle.PutString(StateKeySelectedNonBillableHourType, this.Serialize(nonBillableEdit.SelectedTemplate));
            }

            //hours widget stuff..
            StoreHourInputWidgetParcelableState(bundle, hourEditWidgetState);
        }

        /// <summary>
        /// Nothing is written when either argument is null. Load checks for this key before reading
        /// it, so a missing key just leaves the widget state null.
        /// </summary>
        private void StoreHourInputWidgetParcelableState(Bundle bundle, IParcelable hoursInputWidgetState)
        {
            if (hoursInputWidgetState != null && bundle != null)
            {
                bundle.PutParcelable(StateKeyHoursHourInputWidgetParcelableState, hoursInputWidgetState);
            }
        }

        /// <summary>
        /// The returned state is never null. With null data or a false overall flag, every flag is
        /// false and every object is null. The billable section is loaded before the non-billable
        /// one, so fields set by both end up with the non-billable values.
        /// </summary>
        public UnsavedLineEditState Load(RestoredData restoredData)
        {
            var resultingState = new UnsavedLineEditState();
           
            if (restoredData != null)
            {
                resultingState.WasEdittingAtAll = restoredData.GetBoolean(StateKeyIsEdittingAtAll);
                if (resultingState.WasEdittingAtAll)
                {
                    //Load Billable Edit state
                    LoadBillableEditState(restoredData, resultingState);

                    // Load Non Billable Edit State
                    LoadNonBillableEditState(restoredData, resultingState);

                }
            }

            return resultingState;
        }

        /// <summary>
        /// This returns early on null data or a false billable flag, leaving the billable fields at
        /// their defaults. For each JSON string, a null or empty value skips deserialization, and
        /// the property stays null.
        /// </summary>
        private void LoadBillableEditState(RestoredData restoredData, UnsavedLineEditState toResult)
        {
            if (restoredData == null)
            {
                return;
            }

            toResult.WasEdittingBillable = restoredData.GetBoolean(StateKeyIsEdittingBillable);
          
            if (!toResult.WasEdittingBillable)
            {
                return;
            }

            toResult.WasEdittingNewLine = restoredData.GetBoolean(StateKeyWasEdittingNewLine);
            var plcmnt = restoredData.GetString(StateKeyEditPlacement);
            if (!string.IsNullOrEmpty(plcmnt))
            {
                toResult.Placement = this.Deserialize<Placement>(plcmnt);
            }

            var wasEdittingKm = restoredData.GetBoolean(StateKeyIsEdittingKilometers);
            toResult.WasEdittingKilometers = wasEdittingKm;

            var template = restoredData.GetString(StateKeyEditWorkingHoursTemplate);
            if (!string.IsNullOrEmpty(template))
            {
                // A true kilometer flag reads the JSON as a KilometersLineTemplate, and false
                // reads it as a WorkingHoursLineTemplate. Both go into the same
                // ITemplateHasDepartments property, so callers must check WasEdittingKilometers to
                // know which class they hold.
                if (wasEdittingKm)
                {
                    toResult.WorkingHoursLineTemplate = this.Deserialize<KilometersLineTemplate>(template);
                }
                else
                {
                    toResult.WorkingHoursLineTemplate = this.Deserialize<WorkingHoursLineTemplate>(template);
                }
            }

            var selectedDepart = restoredData.GetString(StateKeySelectedDepartment);
            if (!string.IsNullOrEmpty(selectedDepart))
            {
                toResult.SelectedDepartment = this.Deserialize<InvoiceDepartment>(selectedDepart);
            }

            var selectedProjct = restoredData.GetString(StateKeySelectedProject);
            if (!string.IsNullOrEmpty(selectedProjct))
            {
                toResult.SelectedProject = this.Deserialize<InvoiceProject>(selectedProjct);
            }

            // parse hour edit widget saved state
            LoadHourEditWidgetState(restoredData, toResult);

        }

        /// <summary>
        /// There is no null check on restoredData because Load calls this only with non-null data.
        /// When the non-billable flag is false, nothing set by the billable section is touched.
        /// </summary>
        private void LoadNonBillableEditState(RestoredData restoredData, UnsavedLineEditState toResult)
        {
            toResult.WasEdittingNonBillable = restoredData.GetBoolean(StateKeyIsEdittingNonBillable);
            if (!toResult.WasEdittingNonBillable)
            {
                return;
            }

            // The kilometer flag belongs only to billable lines, so it is cleared here in case the
            // billable section set it.
            toResult.WasEdittingKilometers = false;

            toResult.WasEdittingNewLine = restoredData.GetBoolean(StateKeyWasEdittingNewLine);
            var plcmnt = restoredData.GetString(StateKeyEditPlacement);
            if (!string.IsNullOrEmpty(plcmnt))
            {
                toResult.Placement = this.Deserialize<Placement>(plcmnt);
            }

            var nonBillableTemplate = restoredData.GetString(StateKeyOtherHoursLineTemplate);
            if (!string.IsNullOrEmpty(nonBillableTemplate))
            {
                toResult.OtherhoursLineTemplate = this.Deserialize<OtherHoursLineTemplate>(nonBillableTemplate);
            }

            var selectedTemplate = restoredData.GetString(StateKeySelectedNonBillableHourType);
            if (!string.IsNullOrEmpty(selectedTemplate))
            {
                toResult.SelectedNonBillableHoursLineTemplate = this.Deserialize<HoursLineTemplate>(selectedTemplate);
            }

            // parse hour edit widget saved state
            LoadHourEditWidgetState(restoredData, toResult);
        }

        /// <summary>
        /// Only the single shared widget key is read. Whichever section calls this, the result is
        /// the same parcelable.
        /// </summary>
        private void LoadHourEditWidgetState(RestoredData restoredData, UnsavedLineEditState toResult)
        {
            if (!restoredData.ContainsKey(StateKeyHoursHourInputWidgetParcelableState))
            {
                return;
            }

            try
            {
                var hoursWidgetParcelableState = restoredData.Get(StateKeyHoursHourInputWidgetParcelableState);
                if (hoursWidgetParcelableState != null)
                {
                    // The "as" cast turns any stored object that is not an IParcelable into null
                    // rather than throwing.
                    toResult.HoursInputWidgetParcelableState = hoursWidgetParcelableState as IParcelable;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and swallowed, so the widget state stays null while the
                // rest of the restored edit is kept.
                LogTrace.TaggedTrace(LogTag, "An exception occured during loading the parcelable hour-edit-widget state", ex);
            }
        }

        /// <summary>
        /// Both helpers resolve the MvvmCross JSON converter through DependencyUtils on every call,
        /// so that converter must be registered before Store or Load runs.
        /// </summary>
        private string Serialize(object obj)
        {
            return DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(obj);
        }

        private T Deserialize<T>(string serialized)
        {
            return DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().DeserializeObject<T>(serialized);
        }
    }

    /// <summary>
    /// Load fills this plain result holder. Only the fields of the section whose flag is true carry
    /// meaning; the other section's fields stay null or false.
    /// </summary>
    public class UnsavedLineEditState : Java.Lang.Object
    {
        public UnsavedLineEditState(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public UnsavedLineEditState()
        {

        }

        public bool WasEdittingKilometers { get; set; }

        public bool WasEdittingAtAll { get; set; }

        public bool WasEdittingBillable { get; set; }
        
        public bool WasEdittingNonBillable { get; set; }

        public bool WasEdittingNewLine { get; set; }

        public Placement Placement { get; set; }

        public OtherHoursLineTemplate OtherhoursLineTemplate { get; set; }

        /// <summary>
        /// This holds a KilometersLineTemplate when WasEdittingKilometers is true, and otherwise a
        /// WorkingHoursLineTemplate.
        /// </summary>
        public ITemplateHasDepartments WorkingHoursLineTemplate { get; set; }

        public InvoiceDepartment SelectedDepartment { get; set; }

        public InvoiceProject SelectedProject { get; set; }

        public HoursLineTemplate SelectedNonBillableHoursLineTemplate { get; set; }
        
        public IParcelable HoursInputWidgetParcelableState { get; set; }
    }
}
