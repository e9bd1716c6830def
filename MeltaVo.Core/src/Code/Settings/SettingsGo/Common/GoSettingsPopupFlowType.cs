/*
 * Enumerates the three Go settings popup flows, with Activation at 0.
 */
namespace MeltaVo.Core.Code.Settings.SettingsGo.Common;
public enum GoSettingsPopupFlowType
{
    Activation,
    DeActivation,
    Quit
}
