using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    public enum AccountActivationType
    {
        [Display(Description = "GENERAL")] General,
        /// <summary>
        /// The description for Go is DALDAREN_GO, not GO, so the wire name differs from the member
        /// name.
        /// </summary>
        [Display(Description = "DALDAREN_GO")] Go
    }
}
