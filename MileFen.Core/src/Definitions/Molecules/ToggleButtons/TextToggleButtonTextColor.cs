using System.Drawing;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons
{
    /// <summary>
    /// Holds the text color and font style for each state of a text toggle button. The disabled
    /// state has a color but no font style of its own.
    /// </summary>
    public class TextToggleButtonTextColor
	{
		/// <summary>
		/// Text color when checked
		/// </summary>
		public Color TextColorChecked { get; set; }

		/// <summary>
		/// Text color when unchecked
		/// </summary>
		public Color TextColorUnchecked { get; set; }

		/// <summary>
		/// Text color when disabled
		/// </summary>
		public Color TextColorDisabled { get; set; }

		/// <summary>
		/// Font style when checked.
		/// </summary>
		public FontStyle CheckedFontStyle { get; set; }

		/// <summary>
		/// Font style when unchecked.
		/// </summary>
		public FontStyle UncheckedFontStyle { get; set; }
	}
}
