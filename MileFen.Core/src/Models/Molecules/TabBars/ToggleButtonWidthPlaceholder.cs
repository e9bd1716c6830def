/*
 * Pairs an integer width with an IToggleButton reference for the tab bar models.
 */
using MvvmCross.ViewModels;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Models.Molecules.TabBars
{
    public class ToggleButtonWidthPlaceholder
    {
        public int Width { get; set; }
        public IToggleButton TextToggleButton { get; set; } = null!;
    }
}
