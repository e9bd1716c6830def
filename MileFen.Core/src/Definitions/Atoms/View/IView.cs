/*
 * Base contract for the atoms and several molecules here, holding only a hidden flag.
 */
using MileFen.Core.Colors;

namespace MileFen.Core.Definitions.Atoms.View
{
    public interface IView
    {
        bool IsHidden { get; set; }
    }
}
