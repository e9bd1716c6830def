/*
 * Vertical image alignment, top or center; Top is the zero default.
 */
namespace MileFen.Core.Enums;

public enum ImageViewVerticalAlignment
{
    Top,
    Center
}
