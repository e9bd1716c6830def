/*
 * A single palette color for the tag line text of an image action modal content.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.ImageActionModalContents
{
    public static class ImageActionModalContentStyles
    {
        public static class ImageActionModalContentStyle
        {
            public static readonly Color TagLineTextColor = OpcoColors.SolneriaColors.BrandPrimary;
        }
    }
}
