/*
 * Describes a list item that carries a badge and has two async commands, one for a click and one
 * for a triggered action.
 */
using MvvmCross.Commands;
using MileFen.Core.Includes;

namespace MileFen.Core.Definitions.Molecules.ListItems;

public interface INavigationalListItem:
    IBaseListItem,
    IIncludeBadge
{
    IMvxAsyncCommand ClickCommand { get; set; }
    IMvxAsyncCommand ActionTriggeredCommand { get; set; }
}
