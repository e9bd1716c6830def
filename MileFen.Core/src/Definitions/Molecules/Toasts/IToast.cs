/*
 * Describes a toast overlay container with a state, a text field, a button, and a styled vertical
 * side bar. It has a button action that returns a Task and async show, hide and fade-away
 * operations.
 */
using System.Drawing;
using System.Threading.Tasks;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Common;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.Toasts;

public interface IToast :
    IDepthOverlay,
    IContainer
{
    ToastState State { get; set; }
    ITextField TextField { get; }
    IDefaultButton Button { get; }
    bool ButtonIsAlternative { get; set; }
    Color TextColor { get; set; }
    Color VerticalSideBarColor { get; set; }
    float VerticalSideBarWidth { get; set; }
    /// <summary>
    /// Written as System.Func because this file has no using System.
    /// </summary>
    System.Func<Task> ButtonClickedAction { get; set; }

    Task Show();
    Task Hide();
    Task FadeAway();
}
