/*
 * Holds fixed look values for card views as nested static classes, one per card kind, each read
 * directly by name with no shared base or lookup. Sizes and flags are const, so callers compile
 * the values in and must be rebuilt after a change. Colours are static readonly because Color is a
 * struct, and they are taken from the palette when each class is first used.
 */
using System.Drawing;
using MileFen.Core.Resources.Utils;

namespace MileFen.Core.Resources.Styles.Cards
{
    public static class CardStyles
    {
        /// <summary>
        /// The shadow flags are false and every shadow height is 0, so shadows stay off. The shadow
        /// colours are set to UndefinedColor because they are never drawn.
        /// </summary>
        public static class SubtleCardStyle
        {
            /// <summary>
            /// SubtleCardStyle is the only card here with a radius of 4. Every other card uses 8.
            /// </summary>
            public const float CornerRadius = 4f;
            public const float BorderWidth = 1f;
            /// <summary>
            /// Android and iOS soft shadow heights are kept apart, but the only shadow colours
            /// given are the iOS soft shadow and the hard shadow.
            /// </summary>
            public const float AndroidSoftShadowHeight = 0f;
            public const float IosSoftShadowHeight = 0f;
            public const float HardShadowHeight = 0f;
            /// <summary>
            /// Both side bar widths are 0, so no side bar shows, and its transparent colour has no
            /// effect.
            /// </summary>
            public const float VerticalSideBarWidth = 0f;
            public const float AlternativeVerticalSideBarWidth = 0f;

            public const bool HasSoftShadow = false;
            public const bool HasHardShadow = false;

            /// <summary>
            /// The palette colour is read once, when this nested class is first used, and is not
            /// updated afterwards.
            /// </summary>
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color VerticalSideBarColor = Color.Transparent;
            public static readonly Color IosSoftShadowColor = ColorUtils.UndefinedColor;
            public static readonly Color HardShadowColor = ColorUtils.UndefinedColor;
        }

        /// <summary>
        /// This card differs from SubtleCardStyle only in its corner radius of 8 and its HasOverlay
        /// flag.
        /// </summary>
        public static class IntenseCardStyle
        {
            public const float CornerRadius = 8f;
            public const float BorderWidth = 1f;
            public const float AndroidSoftShadowHeight = 0f;
            public const float IosSoftShadowHeight = 0f;
            public const float HardShadowHeight = 0f;
            public const float VerticalSideBarWidth = 0f;
            public const float AlternativeVerticalSideBarWidth = 0f;

            /// <summary>
            /// Only this card style declares HasOverlay.
            /// </summary>
            public const bool HasOverlay = false;
            public const bool HasSoftShadow = false;
            public const bool HasHardShadow = false;

            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color VerticalSideBarColor = Color.Transparent;
            public static readonly Color IosSoftShadowColor = ColorUtils.UndefinedColor;
            public static readonly Color HardShadowColor = ColorUtils.UndefinedColor;
        }

        /// <summary>
        /// Only radius, border width and border colour are given, with the same values as the
        /// intense card's.
        /// </summary>
        public static class DefaultCardStyle
        {
            public const float CornerRadius = 8f;
            public const float BorderWidth = 1f;
            public static readonly Color BorderColor = OpcoColors.SolneriaColors.UIGrey20;
        }

        /// <summary>
        /// Text and image cards use a single HasShadow flag and a HasBorder flag, rather than
        /// separate soft and hard shadow flags and a border width.
        /// </summary>
        public static class TextCardStyle
        {
            public const float CornerRadius = 8f;
            public const bool HasOverlay = false;
            public const bool HasShadow = false;
            public const bool HasBorder = true;
            public static readonly Color BackgroundColor = OpcoColors.SolneriaColors.UIWhite;
            public static readonly Color TextColor = OpcoColors.SolneriaColors.BrandSecondary;
        }

        /// <summary>
        /// BigImageCardStyle and FullImageCardStyle hold the same values: overlay on, with no
        /// shadow or border.
        /// </summary>
        public static class BigImageCardStyle
        {
            public const float CornerRadius = 8f;
            public const bool HasOverlay = true;
            public const bool HasShadow = false;
            public const bool HasBorder = false;
        }

        public static class FullImageCardStyle
        {
            public const float CornerRadius = 8f;
            public const bool HasOverlay = true;
            public const bool HasShadow = false;
            public const bool HasBorder = false;
        }

        /// <summary>
        /// SmallImageCardStyle has the same radius and flags as TextCardStyle but gives no colours.
        /// </summary>
        public static class SmallImageCardStyle
        {
            public const float CornerRadius = 8f;
            public const bool HasOverlay = false;
            public const bool HasShadow = false;
            public const bool HasBorder = true;
        }
    }
}
