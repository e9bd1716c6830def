/*
 * Modal layout constants, 50 units of top and bottom padding and 20 at the sides, plus an overlay
 * background color, nested in an otherwise empty ModalStyles class.
 */
using static MileFen.Core.Resources.OpcoColors;

namespace MileFen.Core.Resources.Styles.Modals
{
    public class ModalStyles
    {
        public ModalStyles()
        {
        }

        public static class ModalStyle
        {
            public const float PaddingTop = 50;
            public const float PaddingRight = 20;
            public const float PaddingBottom = 50;
            public const float PaddingLeft = 20;

            public static readonly System.Drawing.Color BackgroundColor = SolneriaColors.UIAlphaSecondary70;
        }
    }
}
