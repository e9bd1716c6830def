using System;
using System.Collections;
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Molecules.Cards;
using MileFen.Core.Definitions.Molecules.Common;
using MileFen.Core.Models.Molecules.ActionMenus;

namespace MileFen.Core.Definitions.Molecules.ActionMenus
{
    /// <summary>
    /// Overlay menu built on a card. As an IDepthOverlay it also exposes a Depth.
    /// </summary>
    public interface IActionMenu : IDepthOverlay
    {
        ICard Card { get; }
        IEnumerable Items { get; set; }
        /// <summary>
        /// Show and Hide return tasks, so callers can await them.
        /// </summary>
        Task Show();
        Task Hide();
        /// <summary>
        /// The close callback returns a Task, so it can be awaited too.
        /// </summary>
        Func<Task> CloseClickedAction { get; set; }
        int MaxHeight { get; set; }

        /// <summary>
        /// Can be used to specific the position of the card in relation to the container

        /// </summary>
        int XPosition { get; set; }

        /// <summary>
        /// YPosition is read together with YPositionFor, as XPosition is with XPositionFor.
        /// </summary>
        int YPosition { get; set; }

        PositionFor XPositionFor { get; set; }
        PositionFor YPositionFor { get; set; }

        Color OverlayBackgroundColor { get; set; }

    }
}
