/*
 * Enumerates password check outcomes. None of the three carries a Display Description, and Valid
 * is 0.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum PasswordValidationResultType
    {
        Valid,
        InvalidSpecification,
        InvalidCharacters
    }
}
