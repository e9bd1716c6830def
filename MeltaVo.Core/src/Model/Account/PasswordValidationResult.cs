/*
 * Holds an overall password validation outcome plus one flag per check: length, a number, a letter
 * and an uppercase character.
 */
using MeltaVo.Core.Model.Account.Enums;

namespace MeltaVo.Core.Model.Account
{
    public class PasswordValidationResult
    {
        public PasswordValidationResultType ResultType { get; set; }

        public bool HasValidLength { get; set; }

        public bool HasAtLeastOneNumber { get; set; }

        public bool HasAtLeastOneLetter { get; set; }

        public bool HasAtLeastOneUpercaseCharacter { get; set; }
    }
}
