/*
 * List item that shows plain text through a read-only text field, with settable text, a text color
 * and a multi-line flag.
 */
using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.ListItems
{
    public interface IListItem : IBaseListItem
    {
        ITextField TextField { get; }

        #region Input Fields

        string Text { get; set; }

        Color TextColor { get; set; }

        bool MultipleTextLines { get; set; }
        #endregion
    }
}
