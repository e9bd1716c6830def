/*
 * Action input field that also carries a settable list of criteria items.
 */
using System.Collections.Generic;
using MileFen.Core.Models.Molecules.InputFields;

namespace MileFen.Core.Definitions.Molecules.InputFields
{
    public interface IActionInputFieldWithCriteria : IActionInputField
    {
        IList<CriteriaItem> CriteriaItems { get; set; }
    }
}
