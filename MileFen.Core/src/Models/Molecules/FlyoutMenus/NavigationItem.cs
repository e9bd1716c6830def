/*
 * Flyout menu entry: optional left and right image resource names, a title, and an async click
 * command.
 */
using MvvmCross.Commands;

namespace MileFen.Core.Models.Molecules.FlyoutMenus
{
    public class NavigationItem
    {
        public string? LeftImageResource { get; set; } = null!;
        public string? RightImageResource { get; set; } = null!;

        public string Title { get; set; } = null!;

        public IMvxAsyncCommand ClickCommand { get; set; } =null!;
    }
}
