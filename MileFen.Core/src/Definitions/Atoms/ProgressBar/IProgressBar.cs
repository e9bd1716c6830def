/*
 * Progress bar view with a float progress value, separate background and foreground colors, a
 * corner radius and IView's hidden flag.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Atoms.ProgressBar
{
	public interface IProgressBar : IView
	{
		float CurrentProgress { get; set; }
		Color BackgroundColor { get; set; }
		Color ForegroundColor { get; set; }
		float CornerRadius { get; set; }
	}
}
