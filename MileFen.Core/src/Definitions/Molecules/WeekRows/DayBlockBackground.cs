/*
 * Settable drawing values for a day block in a week row: border widths and colors for idle, focus
 * and disabled states, divider heights and fills, background colors, corner radius, padding and
 * spacing.
 */
using System.Drawing;

namespace MileFen.Core.Definitions.Molecules.WeekRows
{
	public class DayBlockBackground
	{
		public float BorderWidthIdle { get; set; }
		public float BorderWidthIdleDisabled { get; set; }
		public float BorderWidthFocus { get; set; }
		public float BorderWidthFocusDisabled { get; set; }
		public Color BorderColorIdle { get; set; }
		public Color BorderColorFocus { get; set; }
		

		/// <summary>
		/// Divider heights cover idle, idle disabled and focus, but divider colors exist only for
		/// idle, split into empty and filled.
		/// </summary>
		public float DividerHeightIdle { get; set; }
		public float DividerHeightIdleDisabled { get; set; }
		public float DividerHeightFocus { get; set; }
		public Color DividerBackgroundColorIdleEmpty { get; set; }
		public Color DividerBackgroundColorIdleFilled { get; set; }
		public Color BackgroundColor { get; set; }
		public Color BackgroundColorDisabled { get; set; }
		public float CornerRadius { get; set; }
		public float Padding { get; set; }
		public float Spacing { get; set; }
	}
}
