/*
 * Supplies switch toggle colors in separate iOS and Android nested classes, each giving background
 * and foreground colors for the checked, unchecked, disabled checked and disabled unchecked
 * states. Several colors are produced by the Transparent extension, made available through the
 * static import of ColorExtensions, and are computed when each class is initialized.
 */
using static MileFen.Core.Extensions.ColorExtensions;

namespace MileFen.Core.Resources.Styles.ToggleButtons
{
    /// <summary>Holds constants and strings related to the SwitchToggleViews and their implementations.</summary>
    public static class SwitchToggleButtonStyles
    {
        public static class SwitchToggleButtonStyle
        {
            public static class SwitchToggleButtonStyleIos
            {
                public static readonly System.Drawing.Color BackgroundColorChecked = OpcoColors.SolneriaColors.BrandPrimary;
                public static readonly System.Drawing.Color BackgroundColorUnchecked = OpcoColors.SolneriaColors.UIGrey20;
                /// <summary>
                /// On iOS, the disabled backgrounds are the enabled background colors passed
                /// through Transparent(50). The foreground is UIWhite in all four iOS states.
                /// </summary>
                public static readonly System.Drawing.Color BackgroundColorDisabledChecked = OpcoColors.SolneriaColors.BrandPrimary.Transparent(50);
                public static readonly System.Drawing.Color BackgroundColorDisabledUnchecked = OpcoColors.SolneriaColors.UIGrey20.Transparent(50);
                public static readonly System.Drawing.Color ForegroundColorChecked = OpcoColors.SolneriaColors.UIWhite;
                public static readonly System.Drawing.Color ForegroundColorUnchecked = OpcoColors.SolneriaColors.UIWhite;
                public static readonly System.Drawing.Color ForegroundColorDisabledChecked = OpcoColors.SolneriaColors.UIWhite;
                public static readonly System.Drawing.Color ForegroundColorDisabledUnchecked = OpcoColors.SolneriaColors.UIWhite;
            }

            public static class SwitchToggleButtonStyleAndroid
            {
                /// <summary>
                /// Android passes the enabled checked background itself through Transparent(50) and
                /// uses a BrandPrimary foreground when checked, where iOS uses UIWhite.
                /// </summary>
                public static readonly System.Drawing.Color BackgroundColorChecked = OpcoColors.SolneriaColors.BrandPrimary.Transparent(50);
                public static readonly System.Drawing.Color BackgroundColorUnchecked = OpcoColors.SolneriaColors.UIGrey20;
                /// <summary>
                /// The Android disabled colors are opaque RGB literals from the three-argument
                /// FromArgb, not palette references, so palette changes do not reach them.
                /// </summary>
                public static readonly System.Drawing.Color BackgroundColorDisabledChecked = System.Drawing.Color.FromArgb( 122,172,232);
                public static readonly System.Drawing.Color BackgroundColorDisabledUnchecked = System.Drawing.Color.FromArgb(229,229,229);
                public static readonly System.Drawing.Color ForegroundColorChecked = OpcoColors.SolneriaColors.BrandPrimary;
                public static readonly System.Drawing.Color ForegroundColorUnchecked = OpcoColors.SolneriaColors.UIWhite;
                public static readonly System.Drawing.Color ForegroundColorDisabledChecked = System.Drawing.Color.FromArgb(148,189,237);
                public static readonly System.Drawing.Color ForegroundColorDisabledUnchecked = System.Drawing.Color.FromArgb(235,235,235);
            }
        }    
    }
}
