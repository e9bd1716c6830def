/*
 * Action menu entry: display text plus an async click command.
 */
using MvvmCross.Commands;

namespace MileFen.Core.Models.Molecules.ActionMenus
{
	public class ActionMenuItem
    {
		public string Text { get; set; }

		public IMvxAsyncCommand ClickCommand { get; set; } = null!;
	}
}
