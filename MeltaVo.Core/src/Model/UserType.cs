/*
 * Pairs a UserTypeName enum value with a separate free-form string value.
 */
using MeltaVo.Core.Model.Account.Enums;

namespace MeltaVo.Core.Model
{
    public class UserType
    {
        public UserTypeName Name { get; set;}
        public string Value { get; set;}
    }
}
