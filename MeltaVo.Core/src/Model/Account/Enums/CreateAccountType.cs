using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Account.Enums
{
    /// <summary>
    /// DaldarenGo uses the same wire name, DALDAREN_GO, as AccountActivationType.Go.
    /// </summary>
    public enum CreateAccountType
    {
        [Display(Description = "GENERAL")] General,
        [Display(Description = "DALDAREN_GO")] DaldarenGo
    }
}
