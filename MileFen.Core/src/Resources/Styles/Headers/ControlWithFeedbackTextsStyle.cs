/*
 * Default frame for a control with feedback texts: no padding on any side, a transparent
 * background, and 20 units of spacing, the only non-zero size here.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.Headers
{
    public static class ControlWithFeedbackTextsStyle
    {
        public static class DefaultControlWithFeedbackTextsStyle
        {
            public const float PaddingTop = 0f;
            public const float PaddingBottom = 0f;
            public const float PaddingLeft = 0f;
            public const float PaddingRight = 0f;
            public const float Spacing = 20f;
            public static readonly Color BackgroundColor = Color.Transparent;
        }
    }
}
