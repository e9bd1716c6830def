/*
 * Identifies the single popup views of the Go activation, deactivation and quit flows.
 */
namespace MeltaVo.Core.ViewModels.Go.ActivateDeactivate
{
    public enum GoSettingsPopupType
    {
        ActivationView,
        DeactivationView1,
        DeactivationView2,
        QuitView2A,
        QuitView2B,
        QuitView3
    }
}
