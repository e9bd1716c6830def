/*
 * Base bottom sheet that exposes its divider read-only. Callers set the divider's left and right
 * padding and its background color through this interface.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.Dividers;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface IBottomSheet
    {
        IDivider Divider { get; }
        float DividerPaddingLeft { get; set; }
        float DividerPaddingRight { get; set; }
        Color DividerBackgroundColor { get; set; }
    }
}
