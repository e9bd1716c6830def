/*
 * Value object describing a text button's background: one corner radius, plus a border thickness,
 * fill colour and border colour for each of the idle, pressed and disabled states.
 */
using System.Drawing;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public class TextButtonBackground
    {
        /// <summary>
        /// One radius applies to all three states.
        /// </summary>
        public float CornerRadius { get; set; }
        public float BorderThicknessIdle { get; set; }
        public float BorderThicknessPressed { get; set; }
        public float BorderThicknessDisabled { get; set; }

        public Color BackgroundColorIdle { get; set; }
        public Color BackgroundColorPressed { get; set; }
        public Color BackgroundColorDisabled { get; set; }

        public Color BorderColorIdle { get; set; }
        public Color BorderColorPressed { get; set; }
        public Color BorderColorDisabled { get; set; }
    }
}
