/*
 * Declares an image view contract with both an ImageResource and an ImageUrl source property,
 * corner, curve and mask shaping, scaling and placement, background and tint colors, and an
 * MvvmCross IMvxAsyncCommand property named ImageIsSetCommand.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Atoms.ImageViews
{
    public interface IImageView : IView
    {
        string ImageResource { get; set; }
        string ImageUrl { get; set; }
        
        float CornerRadius { get; set; }
        float CurveHeight { get; set; }
        bool HasTopCornerRadius { get; set; }
        bool HasMask { get; set; }

        ScaleType ScaleType { get; set; }
        ImagePosition ImagePosition { get; set; }
        System.Drawing.Color ImageBackgroundColor { get; set; }
        System.Drawing.Color ImageTintColor { get; set; }
        IMvxAsyncCommand ImageIsSetCommand { get; set; }
    }
}
