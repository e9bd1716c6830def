/*
 * Describes a radio group over an untyped item sequence, with a selected item, an object-typed
 * select command, a deselectable flag, dividers, item style and text position.
 */
using System.Collections;
using MvvmCross.Commands;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.RadioGroups;

public interface IRadioGroup
{
    IEnumerable Items { get; set; }
    object SelectedItem { get; set; }

    IMvxAsyncCommand<object> SelectItemCommand { get; set; }

    bool IsDeselectable { get; set; }
    bool ShowDivider { get; set; }
    RadioGroupItemStyle ItemStyle { get; set; }
    SelectorTextPosition SelectorTextPosition { get; set; }
}
