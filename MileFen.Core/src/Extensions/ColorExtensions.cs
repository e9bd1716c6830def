using MileFen.Core.Colors;

namespace MileFen.Core.Extensions
{
	public static class ColorExtensions
	{
		/// <summary>
		/// Returns the same color but then with a transparancy of 100% (Transparant)
		/// </summary>
		public static System.Drawing.Color Transparent(this System.Drawing.Color color)
		{
			// Keeps the RGB values and sets alpha to 0, so a fade towards this colour changes only
			// the opacity.
			return System.Drawing.Color.FromArgb(0, color.R, color.G, color.B);
		}

		/// <summary>
		/// Returns the same color but then with a specific transparancy
		/// </summary>
		/// <param name="percentage">0% results in Transparant, 100% results in the original alpha value.</param>
		public static System.Drawing.Color Transparent(this System.Drawing.Color color, double percentage)
		{
			// Maps 0 to 100 onto 0 to 255; for example, 50 gives 127.5, which becomes 127. The
			// result ignores the original alpha, and values above 100 push alpha past 255, where
			// FromArgb throws.
			double val = 2.55 * percentage;
			return System.Drawing.Color.FromArgb((int)val, color.R, color.G, color.B);
		}
		
		public static System.Drawing.Color AddOpacity(this System.Drawing.Color color, int alpha)
		{
			// Alpha must be between 0 and 255, or FromArgb throws.
			return System.Drawing.Color.FromArgb(alpha, color.R, color.G, color.B);
		}

		public static System.Drawing.Color BlendWithBackgroundColor(this System.Drawing.Color color,
			System.Drawing.Color backgroundColor)
		{
			// Standard "over" compositing: the result is fully opaque, and the background alpha is
			// ignored.
			var colorA = color.A / 255f;
			var backgroundA = 1 - colorA;

			// Example: red 200 at alpha 128 over a background red of 0 gives 200 × 0.502, which is
			// about 100.
			var red = (color.R * colorA) + (backgroundColor.R * backgroundA);
			var green = (color.G * colorA) + (backgroundColor.G * backgroundA);
			var blue = (color.B * colorA) + (backgroundColor.B * backgroundA);
			
			return System.Drawing.Color.FromArgb((int)red, (int)green, (int)blue);
		}
		
		/// <summary>
		/// Gives the fake transparancy effect effect. Only when there is a white background.
		/// </summary>
		public static System.Drawing.Color BlendWithWhite(this System.Drawing.Color color,
			byte alpha)
		{
			// Adds the white share 255 × (1 − a) to each channel; for example, a red of 100 at
			// alpha 51 gives 100 × 0.2 + 204 = 224. The source colour's own alpha is ignored.
			float colorA = alpha / 255f;
			float backgroundA = 255f * (1 - colorA);

			byte red = (byte) (color.R * colorA + (backgroundA));
			byte green = (byte) (color.G * colorA + (backgroundA));
			byte blue = (byte) (color.B * colorA + (backgroundA));
			
			return System.Drawing.Color.FromArgb(red, green, blue);
		}
		
		/// <summary>
		/// Returns a new gradient instead of changing the one passed in, and keeps every other
		/// field as it was.
		/// </summary>
		public static RgnRadialGradientColor UpdateCenterX(this RgnRadialGradientColor color, double x) =>
			new(color.StartColor,
				color.CenterColor,
				color.EndColor,
				color.UseMathMax,
				x,
				color.CenterY,
				color.Radius);

		public static RgnRadialGradientColor UpdateCenterY(this RgnRadialGradientColor color, double y) =>
			new(
				color.StartColor,
				color.CenterColor,
				color.EndColor,
				color.UseMathMax,
				color.CenterX,
				y,
				color.Radius);

		public static RgnRadialGradientColor UpdateCenter(this RgnRadialGradientColor color, double x, double y) =>
			new(
				color.StartColor,
				color.CenterColor,
				color.EndColor,
				color.UseMathMax,
				x,
				y,
				color.Radius);
	}
}
