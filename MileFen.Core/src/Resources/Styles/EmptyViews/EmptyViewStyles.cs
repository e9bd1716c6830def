/*
 * Empty-view style: a 4-unit image corner radius, no padding or spacing, and a transparent
 * background.
 */
using System.Drawing;

namespace MileFen.Core.Resources.Styles.EmptyViews
{
    public static class EmptyViewStyles
    {
        public static class EmptyViewStyle
        {
            public const float ImageCornerRadius = 4f;
            public const float Padding = 0f;
            public const float Spacing = 0f;
            public static readonly Color BackgroundColor = Color.Transparent;
            
        }

    }
}
