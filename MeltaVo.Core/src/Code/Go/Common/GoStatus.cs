/*
 * Go account states: activated, deactivated or quit.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public enum GoStatus
    {
        Activated,
        Deactivated,
        Quit
    }
}
