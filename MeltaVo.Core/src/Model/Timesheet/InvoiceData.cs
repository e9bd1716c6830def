/*
 * Selectable invoice item with an id, code, description, valid days and a default flag; ToString
 * returns Description, so lists display that text.
 */
using System.Collections.Generic;
namespace MeltaVo.Core.Model.Timesheet
{
    public class InvoiceData
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public List<ValidDay> ValidDays { get; set; }
        public bool IsDefault { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
