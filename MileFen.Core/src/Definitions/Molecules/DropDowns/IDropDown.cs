using System;
using MvvmCross.Commands;
using MileFen.Core.Enums;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.DropDowns
{
    /// <summary>
    /// Drop-down over an untyped IEnumerable, so SelectedItem is typed object.
    /// </summary>
    public interface IDropDown
    {
        ITextField HintTextField { get; }
        ITextField TextField { get; }
        IImageButton ImageButton { get; }

        /// <summary>
        /// Gets or sets the items for selection
        /// </summary>
        System.Collections.IEnumerable Items { get; set; }

        /// <summary>
        /// Gets or sets the currently selected item
        /// </summary>
        object SelectedItem { get; set; }

        /// <summary>
        /// SelectItemCommand takes the item as object. ClearSelectedItemCommand takes no argument.
        /// </summary>
        IMvxAsyncCommand<object> SelectItemCommand { get; set; }

        IMvxAsyncCommand ClearSelectedItemCommand { get; set; }

        Action FocusRequested { get; set; }

        /// <summary>
        /// IsExpanded is read-only.
        /// </summary>
        bool IsExpanded { get; }
    }
}
