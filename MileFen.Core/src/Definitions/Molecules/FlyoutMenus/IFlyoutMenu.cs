/*
 * Flyout menu with a read-only content container, a settable untyped item list, background and
 * overlay colors, a visibility flag and an option to reset scrolling after the hide animation.
 */
using System.Collections.Generic;
using System.Drawing;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.FlyoutMenus
{
    public interface IFlyoutMenu
    {
        IContainer ContentContainer { get; }
        IList<object> Items { get; set; }

        RgnColor BackgroundColor { get; set; }
        Color OverlayBackgroundColor { get; set; }

        bool IsVisible { get; set; }

        bool ResetScrollPositionAfterHideAnimationCompleted { get; set; }
    }
}
