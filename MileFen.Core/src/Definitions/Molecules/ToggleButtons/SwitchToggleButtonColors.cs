using System.Drawing;

namespace MileFen.Core.Definitions.Molecules.ToggleButtons
{
    /// <summary>
    /// Colors for <see cref="T:MileFen.Core.Definitions.Molecules.ToggleButtons.ISwitchToggleButton" />.
    /// </summary>
    public class SwitchToggleButtonColors
	{
		/// <summary>
		/// Background color when checked
		/// </summary>
		public Color BackgroundColorChecked { get; set; }

		/// <summary>
		/// Background color when unchecked
		/// </summary>
		public Color BackgroundColorUnchecked { get; set; }
		
		/// <summary>
		/// BackGround color when disabled and unchecked
		/// </summary>
		public Color BackgroundColorDisabledUnchecked { get; set; }
		
		/// <summary>
		/// BackGround color when disabled and checked
		/// </summary>
		public Color BackgroundColorDisabledChecked { get; set; }

		/// <summary>
		/// Foreground color when checked.
		/// </summary>
		public Color ForegroundColorChecked { get; set; }

		/// <summary>
		/// Foreground color when unchecked.
		/// </summary>
		public Color ForegroundColorUnchecked { get; set; }
		
		/// <summary>
		/// Foreground color when disabled and unchecked.
		/// </summary>
		public Color ForegroundColorDisabledUnchecked { get; set; }
		
		/// <summary>
		/// Foreground color when disabled and checked.
		/// </summary>
		public Color ForegroundColorDisabledChecked { get; set; }
	}
}
