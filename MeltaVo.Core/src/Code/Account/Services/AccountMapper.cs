/*
 * Converts JSON password requirement entries into model objects. A null list gives an empty result
 * and null entries are skipped, so the output never holds nulls.
 */
using System.Collections.Generic;
using MeltaVo.Core.Model.Account;
using MeltaVo.Core.Services.Rest.Responses.Account;

namespace MeltaVo.Core.Code.Account.Services
{
    public static class AccountMapper
    {
        public static List<PasswordRequirement> CreatePasswordRequirements(List<PasswordRequirementJson> input)
        {
            var result = new List<PasswordRequirement>();
            if (input == null)
            {
                return result;
            }

            foreach (var passwordRequirementsObject in input)
            {
                var passwordRequirement = CreatePasswordRequirement(passwordRequirementsObject);
                if (passwordRequirement != null)
                {
                    result.Add(passwordRequirement);
                }
            }

            return result;
        }

        private static PasswordRequirement CreatePasswordRequirement(PasswordRequirementJson input)
        {
            // Copies label and regex field for field, and returns null for a null entry so the
            // caller can skip it.
            return input == null ? null : new PasswordRequirement
            {
                Label = input.label,
                Regex = input.regex
            };
        }
    }
}
