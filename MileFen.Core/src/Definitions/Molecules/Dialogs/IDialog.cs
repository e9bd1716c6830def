/*
 * Dialog that combines IContainer layout with an overlay depth. It exposes title and body text
 * fields, positive, negative, neutral and close buttons, an optional checkbox selector and list
 * item, and async Show, Hide and FadeAway.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Common;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.ListItems;
using MileFen.Core.Definitions.Molecules.Selectors;

namespace MileFen.Core.Definitions.Molecules.Dialogs
{
    public interface IDialog : IDepthOverlay, IContainer
    {
        Color TitleTextColor { get; set; }
        Color BodyTextColor { get; set; }
        Color CloseButtonTintColor { get; set; }
        Color SelectorTintColor { get; set; }
        Color OverlayBackgroundColor { get; set; }

        bool IsButtonAlternativeStyle { get; set; }

        ITextField TextFieldTitle { get; }
        ITextField TextFieldBody { get; }
        IDefaultButton ButtonPositive { get; }
        IDefaultButton ButtonNegative { get; }
        IDefaultButton ButtonNeutral { get; }
        IImageButton ButtonClose { get; }

        bool HasCheckBox { get; set; }
        bool HasListItem { get; set; }

        IImageToggleButtonSelector Selector { get; }
        IListItem ListItem { get; }

        /// <summary>
        /// The positive and negative handlers take a bool, while the neutral and close handlers
        /// take nothing. All four are Func properties, so each assignment replaces the handler
        /// before it.
        /// </summary>
        Func<bool, Task> ButtonPositiveClickedAction { get; set; }
        Func<bool, Task> ButtonNegativeClickedAction { get; set; }

        Func<Task> ButtonNeutralClickedAction { get; set; }
        Func<Task> ButtonCloseClickedAction { get; set; }

        Task Show();
        Task Hide();
        Task FadeAway();
    }
}
