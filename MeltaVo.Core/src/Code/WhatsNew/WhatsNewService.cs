/*
 * Decides whether the what's-new modal should be shown, using the release flag and the MAUI
 * VersionTracking launch flags.
 */
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;

namespace MeltaVo.Core.Code.WhatsNew;

public class WhatsNewService : IWhatsNewService
{
    private readonly IUserService _userService;

    /// <summary>
    /// While this is false, IsFirstLaunchForCurrentVersion returns false before any other check
    /// runs.
    /// </summary>
    private bool _showWhatsNewForThisAppRelease = false;

    public WhatsNewService(IUserService userService)
    {
        _userService = userService;
    }

    public async Task<bool> IsFirstLaunchForCurrentVersion()
    {
        if(!_showWhatsNewForThisAppRelease)
        {
            return false;
        }

        await _userService.GetCurrentUserRolesAsync();

        // A fresh install also counts as a first launch of its version, so both flags are tested
        // to show the modal only after an update.
        if (!VersionTracking.IsFirstLaunchEver && VersionTracking.IsFirstLaunchForCurrentVersion)
        {
            return true;
        }

        return false;
    }
}
