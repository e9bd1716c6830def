namespace MeltaVo.Core.Code.Common.Utils
{
    // Feature flag
    public static class IosSecurityOverlayUtils
    {
        /// <summary>
        /// Temp kill-switch. Turn on/off quickly without touching lifecycle code.
        /// </summary>
        public static bool HideScreenWhenInactive { get; set; } = true;
    }
}
