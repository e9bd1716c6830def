using System.Drawing;
using MileFen.Core.Resources.Utils;

namespace MileFen.Core.Resources.Styles.ModalViews
{
    /// <summary>
    /// A class that holds style values for Modal Views.
    /// </summary>
    public class ModalViewStyles
    {
        /// <summary>
        /// Style values that contains instances for the default What's New View style settings.
        /// </summary>
        public static class WhatsNewModalViewStyle
        {
            /// <summary>
            /// A color instance for the background color.
            /// For Android the color can have alpha values (i.e. transparent color), but for iOS only a solid color should be chosen as you can't stack a background under another hosting root view.
            /// </summary>
            public static readonly Color BackgroundColor = Color.Transparent;

            /// <summary>
            /// A float for the card padding.
            /// </summary>
            public const float CardPadding = 0;

            /// <summary>
            /// A float for the card spacing.
            /// </summary>
            public const float CardSpacing = 0;

            /// <summary>
            /// A float for the container padding.
            /// </summary>
            public const float ContainerPadding = 0;

            /// <summary>
            /// Boolean that indicates if the card has a soft shadow.
            /// </summary>
            public const bool CardHasSoftShadow = false;

            /// <summary>
            /// Boolean that indicates if the card has a hard shadow.
            /// </summary>
            public const bool CardHasHardShadow = false;

            /// <summary>
            /// Boolean that indicates if the card has a vertical side bar.
            /// </summary>
            public const bool CardHasVerticalSideBar = false;

            /// <summary>
            /// Float that indicates the card height of the android soft shadow.
            /// A higher value would result in a larger soft shadow.
            /// </summary>
            public const float CardAndroidSoftShadowHeight = 0;

            /// <summary>
            /// Float that indicates the card height of the ios soft shadow.
            /// A higher value would result in a larger soft shadow.
            /// </summary>
            public const float CardIosSoftShadowHeight = 0;

            /// <summary>
            /// A float that indicates the card height of the hard shadow.
            /// A higher value would result in a larger hard shadow.
            /// </summary>
            public const float CardHardShadowHeight = 0;

            /// <summary>
            /// A float that indicates the width of the vertical side bar.
            /// </summary>
            public const float CardVerticalSideBarWidth = 0;

            /// <summary>
            /// Color instance for the card background color.
            /// </summary>
            public static readonly Color CardBackgroundColor = OpcoColors.SolneriaColors.UIWhite;

            /// <summary>
            /// Color instance for the card border color.
            /// </summary>
            public static readonly Color CardBorderColor = OpcoColors.SolneriaColors.UIGrey20;

            /// <summary>
            /// Color instance for the card vertical side bar color.
            /// </summary>
            public static readonly Color CardVerticalSideBarColor = Color.Transparent;

            /// <summary>
            /// Color instance for the card ios soft shadow color.
            /// </summary>
            public static readonly Color CardIosSoftShadowColor = ColorUtils.UndefinedColor;

            /// <summary>
            /// Color instance for the card hard shadow color.
            /// </summary>
            public static readonly Color CardHardShadowColor = ColorUtils.UndefinedColor;

            /// <summary>
            /// A boolean that indicates if the dot indicator is an alternative version (default is false, so it would use the default version).
            /// </summary>
            public const bool DotIsAlternative = true;

            /// <summary>
            /// A color instance for the kicker text color.
            /// </summary>
            public static readonly Color KickerTextColor = OpcoColors.SolneriaColors.BrandPrimary;

            /// <summary>
            /// A float value for the top padding.
            /// </summary>
            public static float PaddingTop = 10f;

            /// <summary>
            /// A float value for the right padding.
            /// </summary>
            public static float PaddingRight = 0f;

            /// <summary>
            /// A float value for the bottom padding.
            /// </summary>
            public static float PaddingBottom = 10f;

            /// <summary>
            /// A float value for the left padding.
            /// </summary>
            public static float PaddingLeft = 0f;

            /// <summary>
            /// A float value for the spacing.
            /// </summary>
            public static float Spacing = 10f;

            /// <summary>
            /// A boolean that indicates if the close button is an alternative version (default is false, so it would use the default version).
            /// </summary>
            public const bool CloseButtonIsAlternative = true;

            /// <summary>
            /// A string that indicates the image resource that should be used for the close button (default is "basic_close").
            /// </summary>
            public const string CloseImageResource = "basic_close";

            /// <summary>
            /// A float value that indicates the padding for the carousel view (default is 10).
            /// </summary>
            public const float CarouselPadding = 10;

            /// <summary>
            /// A float value that indicates the spacing for the carousel view (default is 10).
            /// </summary>
            public const float CarouselSpacing = 10;

            /// <summary>
            /// A float value that indicates the top padding for dot indicator view (default is 10).
            /// </summary>
            public const float DotIndicatorPaddingTop = 10;

            /// <summary>
            /// A float value that indicates the bottom padding for dot indicator view (default is 10).
            /// </summary>
            public const float DotIndicatorPaddingBottom = 10;
        }
    }
}
