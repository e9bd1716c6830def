/*
 * List item base with optional left and right images. Each image is exposed as a view with a
 * settable resource name and tint, and there is a suffix text with its own color.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.ImageViews;

namespace MileFen.Core.Definitions.Molecules.ListItems
{
    public interface IBaseListItem
    {
        string LeftImageResource { get; set; }

        string RightImageResource { get; set; }

        IImageView LeftImageView { get; }

        IImageView RightImageView { get; }

        Color LeftImageTintColor { get; set; }

        Color RightImageTintColor { get; set; }

        string SuffixText { get; set; }

        Color SuffixColor { get; set; }
    }
}
