/*
 * Describes a pill container that shows settable text, in a settable color, through a read-only
 * text field.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;

namespace MileFen.Core.Definitions.Molecules.Pills;

public interface IPill :
    IContainer
{
    ITextField TextField { get; }
    
    Color TextColor { get; set; }
    string Text { get; set; }
}
