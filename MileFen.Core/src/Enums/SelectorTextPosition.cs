/*
 * Selector text positions: left, right or bottom; Left is zero.
 */
namespace MileFen.Core.Enums;

public enum SelectorTextPosition
{
    Left,
    Right,
    Bottom
}
