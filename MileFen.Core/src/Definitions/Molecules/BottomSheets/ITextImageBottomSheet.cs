/*
 * Bottom sheet that pairs a read-only text field with an image view. The image's width and height
 * are set here rather than on the image view.
 */
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    public interface ITextImageBottomSheet : IBottomSheet
    {
        ITextField TextField { get; }
        IImageView ImageView { get; }

        float ImageViewWidth { get; set; }
        float ImageViewHeight { get; set; }
    }
}
