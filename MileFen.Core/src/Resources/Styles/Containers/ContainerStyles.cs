/*
 * Default container layout: 20 units of spacing and padding, vertical orientation and a
 * transparent background. Orientation can be const because it is an enum value, which a Color is
 * not.
 */
using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Resources.Styles.Containers
{
    public static class ContainerStyles
    {
        public static class ContainerDefaultStyle
        {
            public const float Spacing = 20f;
            public const float Padding = 20f;

            public const ViewOrientation Orientation = ViewOrientation.Vertical;

            public static readonly Color BackgroundColor = Color.Transparent;
        }
    }
}
