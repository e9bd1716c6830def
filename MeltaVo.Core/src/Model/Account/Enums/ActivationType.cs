/*
 * Enumerates the two activation channels, email and SMS, with matching Description strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums;
public enum ActivationType
{
    [Display(Description = "EMAIL")] Email,
    [Display(Description = "SMS")] SMS
}
