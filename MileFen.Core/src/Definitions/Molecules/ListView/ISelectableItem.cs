/*
 * Gives a list item one settable selection flag.
 */
namespace MileFen.Core.Definitions.Molecules.ListView;

public interface ISelectableItem
{
    bool IsSelected { get; set; }
}
