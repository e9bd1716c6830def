/*
 * Bundles the text colour a text button uses when idle, pressed and disabled.
 */
using System.Drawing;

namespace MileFen.Core.Definitions.Atoms.Buttons
{
    public class TextButtonTextColor
    {
        public Color TextColorIdle { get; set; }
        public Color TextColorPressed { get; set; }
        public Color TextColorDisabled { get; set; }
    }
}
