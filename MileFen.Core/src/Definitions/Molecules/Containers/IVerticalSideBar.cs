using System.Drawing;

namespace MileFen.Core.Definitions.Molecules.Containers
{
    /// <summary>
    /// Interface used by each platform-specific implementation to use common properties
    /// </summary>
    public interface IVerticalSideBar
    {
        /// <summary>
        /// Width, color and corner radius of the bar. ICard carries its own side bar width and
        /// color.
        /// </summary>
        float Width { get; set; }
        Color Color { get; set; }
        float CornerRadius { get; set; }
    }
}
