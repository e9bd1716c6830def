/*
 * One shortcut entry: an icon name, a text, an identifier and the command run when the entry is
 * chosen.
 */
using MvvmCross.Commands;

namespace MeltaVo.Core.Model.Messages
{
    public class ShortcutNavigation
    {
        public string IconName { get; set; }
        public string NavigationText { get; set; }
        public IMvxAsyncCommand NavigationCommand { get; set; }
        public string Identifier { get; set; }
    }
}
