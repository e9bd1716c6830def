using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.ViewModels.Support
{
    /// <summary>
    /// Runs a support action the user picked, with the contact item it concerns (if any).
    /// </summary>
    public delegate void ExecuteActionDelegate(SupportAction action, SupportContactInfoItem contactInfoItem, SupportContactActionType contactActionType);
}
