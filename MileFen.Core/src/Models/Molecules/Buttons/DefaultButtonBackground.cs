/*
 * Button background settings for idle, pressed and disabled states: corner radius, border
 * thickness, background and border colors.
 */
using MileFen.Core.Colors;
using System.Drawing;

namespace MileFen.Core.Models.Molecules.Buttons
{
    public class DefaultButtonBackground
    {
        public float CornerRadius { get; set; }

        public float BorderThicknessIdle { get; set; }
        public float BorderThicknessPressed { get; set; }
        public float BorderThicknessDisabled { get; set; }

        /// <summary>
        /// Idle and pressed backgrounds are RgnColor, while the disabled background and every
        /// border color are plain System.Drawing colors.
        /// </summary>
        public RgnColor BackgroundColorIdle { get; set; }
        public RgnColor BackgroundColorPressed { get; set; }
        public Color BackgroundColorDisabled { get; set; }
        public Color BorderColorIdle { get; set; }
        public Color BorderColorPressed { get; set; }
        public Color BorderColorDisabled { get; set; }
    }
}
