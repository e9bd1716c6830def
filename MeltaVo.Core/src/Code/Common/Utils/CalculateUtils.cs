/*
 * Scales a width and height by one factor so both fit a maximum box and keep their aspect ratio.
 */
using System.Drawing;

namespace MeltaVo.Core.Code.Common.Utils
{
    public static class CalculateUtils
    {
        public static Size ResizeKeepAspect(int sourceWidth, int sourceHeight, int maxWidth, int maxHeight)
        {
            var widthScale = maxWidth / (double)sourceWidth;
            var heightScale = maxHeight / (double)sourceHeight;

            // The smaller scale wins: 4000x3000 into 1000x1000 gives 0.25, so 1000x750, with
            // Ceiling rounding up.
            var scale = widthScale < heightScale ? widthScale : heightScale;
            var height = sourceHeight * scale;
            var width = sourceWidth * scale;

            return new Size((int)Math.Ceiling(width), (int)Math.Ceiling(height));
        }
    }
}
