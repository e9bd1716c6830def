/*
 * Lists the three flows a Go settings popup can run.
 */
namespace MeltaVo.Core.Model.Go
{
    public enum GoSettingsPopupFlowType
    {
        Activation,
        DeActivation,
        Quit
    }
}
