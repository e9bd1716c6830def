using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Atoms.Dividers
{
    /// <summary>
    /// A divider is a plain view with a fixed height and a background colour.
    /// </summary>
    public interface IDivider : IView
    {
        /// <summary>
        /// The <see cref="Color"/> that the backgroundColor of the divider will be.
        /// </summary>
        Color BackgroundColor { get; set; }

        /// <summary>
        /// Will guarantee that <see cref="IDivider"/> will have a fixed height.
        /// </summary>
        float Height { get; set; }
    }
}
