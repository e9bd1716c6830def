using System.Drawing;
using MileFen.Core.Definitions.Molecules.ListItems;

namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    /// <summary>
    /// Sheet with one list item and the single FirstTextButton from ITextButtonBottomSheet.
    /// </summary>
    public interface IListItemSingleTextButtonBottomSheet : ITextButtonBottomSheet
    {
        IListItem ListItem { get; }
        
        // to set it up in the UI
        Color ListItemImageColor { get; set; }
    }
}
