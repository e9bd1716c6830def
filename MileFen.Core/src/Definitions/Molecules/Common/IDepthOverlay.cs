/*
 * Gives overlays such as dialogs, action menus and growing bottom sheets a read-only integer
 * depth.
 */
namespace MileFen.Core.Definitions.Molecules.Common
{
    public interface IDepthOverlay
    {
        int Depth { get; }
    }
}
