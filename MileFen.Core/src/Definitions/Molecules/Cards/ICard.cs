/*
 * Card container that adds soft and hard shadow heights, a hard shadow color, and a vertical side
 * bar with its own width and color to IContainer's layout.
 */
using System.Drawing;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.Cards
{
    public interface ICard : IContainer
    {
        
        float SoftShadowHeight { get; set; }
        float HardShadowHeight { get; set; }
        float VerticalSideBarWidth { get; set; }
        Color HardShadowColor { get; set; }
        Color VerticalSideBarColor { get; set; }

    }
}
