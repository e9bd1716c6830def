using System.Drawing;
using MileFen.Core.Colors;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons
{
    /// <summary>
    /// Groups the border and background settings for each state of a text toggle button. Borders
    /// use plain colors, while backgrounds use RgnColor, so a background can also be set to a
    /// gradient or radial gradient subclass.
    /// </summary>
    public class TextToggleButtonBackground
	{
		/// <summary>
		/// The border height for the top background in the check state.
		/// </summary>
		public float BorderHeightTopChecked { get; set; }

		/// <summary>
		/// The border height for the top background in the unchecked state.
		/// </summary>
		public float BorderHeightTopUnchecked { get; set; }

		/// <summary>
		/// The border height for the bottom background in the checked state.
		/// </summary>
		public float BorderHeightBottomChecked { get; set; }

		/// <summary>
		/// The border height for the bottom background in the unchecked state.
		/// </summary>
		public float BorderHeightBottomUnchecked { get; set; }

		/// <summary>
		/// Color to tint border when unchecked
		/// </summary>
		public Color BorderTintUnchecked { get; set; }

		/// <summary>
		/// Color to tint border when checked
		/// </summary>
		public Color BorderTintChecked { get; set; }

		/// <summary>
		/// Color to tint border when disabled
		/// </summary>
		public Color BorderTintDisabled { get; set; }

		/// <summary>
		/// The background color in unchecked state.
		/// </summary>
		public RgnColor BackgroundColorUnchecked { get; set; }

		/// <summary>
		/// The background color in checked state.
		/// </summary>
		public RgnColor BackgroundColorChecked { get; set; }

		/// <summary>
		/// The background color in disabled state.
		/// </summary>
		public RgnColor BackgroundColorDisabled { get; set; }
	}
}
