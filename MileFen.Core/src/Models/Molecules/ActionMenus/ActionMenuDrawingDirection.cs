/*
 * Action menu drawing direction, defaulting to automatic, plus a start-or-end position enum.
 */
namespace MileFen.Core.Models.Molecules.ActionMenus;

public enum ActionMenuDrawingDirection
{
    AutomaticallyCalculated,
    Above,
    Below
}

public enum PositionFor
{
    Start,
    End
}
