/*
 * Describes a status bar view with a settable text field, its text and color, and a flag for
 * whether it should appear.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.StatusIndicatorBars;

public interface IStatusIndicatorBar: IView
{
    ITextField TextField { get; set; }
    
    string StatusIndicatorBarText { get; set; }
    bool ShouldAppear { get; set; }
    Color StatusBarTextColor { get; set; }
}
