/*
 * Results of activating a Go user; Display Descriptions hold codes such as NO_OPEN_REGISTRATION.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public enum ActivateUserResultType
    {
        [System.ComponentModel.DataAnnotations.Display(Description = "SUCCESS")]
        Success,

        [System.ComponentModel.DataAnnotations.Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration,

        [System.ComponentModel.DataAnnotations.Display(Description = "ERROR")]
        Error,
    }
}
