// Stands in for Microsoft.Maui.Devices.DeviceDisplay (Microsoft.Maui.Essentials): a fixed phone-sized display
// (there is no screen here); a test may set MainDisplayInfo.
namespace Microsoft.Maui.Devices
{
    public enum DisplayOrientation { Unknown = 0, Portrait = 1, Landscape = 2 }

    public enum DisplayRotation { Unknown = 0, Rotation0 = 1, Rotation90 = 2, Rotation180 = 3, Rotation270 = 4 }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation, float rate = 60f)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
            RefreshRate = rate;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
        public DisplayOrientation Orientation { get; }
        public DisplayRotation Rotation { get; }
        public float RefreshRate { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } =
            new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

        public static bool KeepScreenOn { get; set; }
    }
}
