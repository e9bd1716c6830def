namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    /// <summary>
    /// Unknown is the first member, so it is the default value.
    /// </summary>
    public enum DetectedDeviceOrientation
    {
        Unknown,
        Portrait,
        // Invert portrait: 180 degrees rotated device. Top of the device on the bottom.
        ReversePortrait,
        Landscape,
        ReverseLandscape,
    }
}
