namespace MeltaVo.Core.Code.AppUpdateAvailable;

/// <summary>
/// Navigation parameter for the app update modal.
/// </summary>
public class AppUpdateAvailableNavigationParameter
{
    /// <summary>
    /// Whether the update is required, so that the user cannot postpone it.
    /// </summary>
    public bool ForceUpdate { get; set; } = true;
}
