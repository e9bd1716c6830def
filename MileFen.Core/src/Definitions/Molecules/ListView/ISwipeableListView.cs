/*
 * Extends the list view with read-only left and right swipe actions and async swipes on a given
 * item. It adds multi-selection flags and a command that receives the item whose selection
 * changed.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;

namespace MileFen.Core.Definitions.Molecules.ListView;

public interface ISwipeableListView: IListView
{
    SwipeAction LeftSwipeAction { get; }
    SwipeAction RightSwipeAction { get; }
    Task SwipeRight(object item);
    Task SwipeLeft(object item);

    #region MultiSelection
    bool Selectable { get; set; }
    bool InSelectionMode { get; set; }
    IMvxAsyncCommand<ISelectableItem> ItemSelectionChangedCommand { get; set; }
    #endregion
}
