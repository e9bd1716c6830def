/*
 * Plain data holder for a menu bar entry: its type, icon name, title and the command invoked on
 * click.
 */
using MvvmCross.Commands;

namespace MeltaVo.Core.ViewModels.Navigation.Model
{
    public class MenuBarItem
    {
        public MenuBarItemType MenuBarType { get; set; }

        public string IconName { get; set; }

        public IMvxCommand ClickCommand { get; set; }

        public string Title { get; set; }
    }
}
