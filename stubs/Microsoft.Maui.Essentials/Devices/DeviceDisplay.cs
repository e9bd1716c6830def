// Stands in for Microsoft.Maui.Devices.DeviceDisplay (Microsoft.Maui.Essentials): there is no screen here; the display
// is the Android stand-in's configured screen when it is loaded, else a phone-sized one; a test may set MainDisplayInfo.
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
        private static DisplayInfo? _mainDisplayInfo;

        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                // Unlike MAUI, whose read-only property reports the real screen, a set value wins
                // here, else host values or a fixed 1080 by 2340 display at density 2.75.
                if (_mainDisplayInfo.HasValue) return _mainDisplayInfo.Value;
                var width = HostInfo.Screen("ScreenWidthPixels") is int w ? w : 1080;
                var height = HostInfo.Screen("ScreenHeightPixels") is int h ? h : 2340;
                var density = HostInfo.Screen("Density") is float d ? d : 2.75;
                return new DisplayInfo(width, height, density, height >= width ? DisplayOrientation.Portrait : DisplayOrientation.Landscape, DisplayRotation.Rotation0);
            }
            set => _mainDisplayInfo = value;
        }
    }
}
