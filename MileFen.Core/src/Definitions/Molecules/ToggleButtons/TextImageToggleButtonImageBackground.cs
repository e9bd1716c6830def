using System.Drawing;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons
{
    /// <summary>
    /// Image background data for <see cref="T:MileFen.Core.Definitions.Molecules.ToggleButtons.ITextImageToggleButton" />.
    /// </summary>
    public class TextImageToggleButtonImageBackground
	{
		/// <summary>
		/// Width of background image
		/// </summary>
		public float WidthImage { get; set; }

		/// <summary>
		/// Height of background image
		/// </summary>
		public float HeightImage { get; set; }

		/// <summary>
		/// The image resource to be used when the button is unchecked.
		/// </summary>
		public string ImageResourceUnchecked { get; set; }

		/// <summary>
		/// The image resource to be used when the button is checked.
		/// </summary>
		public string ImageResourceChecked { get; set; }

		/// <summary>
		/// Color to tint image when checked
		/// </summary>
		public Color ImageTintChecked { get; set; }

		/// <summary>
		/// Color to tint image when unchecked
		/// </summary>
		public Color ImageTintUnchecked { get; set; }

		/// <summary>
		/// Color to tint image when disabled
		/// </summary>
		public Color ImageTintDisabled { get; set; }
	}
}
