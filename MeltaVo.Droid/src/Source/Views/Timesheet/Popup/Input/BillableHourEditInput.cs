/*
 * Holds the edit input for a billable hours line: the inherited placement and week state, the
 * template whose departments can be chosen, and the department and project currently selected.
 */
using System;

using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Templates;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Input
{
    public class BillableHourEditInput : HourEditInput
    {
        private InvoiceDepartment selectedDepartment;
        private InvoiceProject selectedProject;

        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap an existing Java instance through its JNI
        /// handle.
        /// </summary>
        public BillableHourEditInput(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {            
        }

        public BillableHourEditInput(Placement placement, ITemplateHasDepartments template) : base(placement)
        {
            BillableTemplate = template;            
        }

        public ITemplateHasDepartments BillableTemplate { get; set; }
        public InvoiceDepartment SelectedDepartment { get => selectedDepartment; set => selectedDepartment = value; }
        public InvoiceProject SelectedProject { get => selectedProject; set => selectedProject = value; }
    }
}
