// Stands in for Xamarin.Essentials.DeviceDisplay: the same fixed display as the Microsoft.Maui.Devices stand-in.
using Maui = Microsoft.Maui.Devices;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials' DisplayInfo, this one carries only width, height and density: no
    /// orientation, rotation or refresh rate.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var info = Maui.DeviceDisplay.MainDisplayInfo;
                return new DisplayInfo(info.Width, info.Height, info.Density);
            }
        }
    }
}
