using System.Drawing;
using MileFen.Core.Definitions.Atoms.TextFields;

namespace MileFen.Core.Definitions.Molecules.HeaderContents
{
    /// <summary>
    /// Header content whose only part is a text field with one tint color.
    /// </summary>
    public interface ITextFieldHeaderContent : IHeaderContent
    {
        /// <summary>
        /// Gets the given TextField title text
        /// </summary>
        ITextField TextField { get; }

        /// <summary>
        /// TextTintColor
        /// </summary>
        Color TextTintColor { get; set; }
    }
}
