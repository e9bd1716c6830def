/*
 * List item whose main content is an ILink. Its input region has the link's text, both clickable
 * parts, colors and commands, so they can be set on the item directly.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.Links;

namespace MileFen.Core.Definitions.Molecules.ListItems
{
    public interface ILinkListItem : IBaseListItem
    {
        ILink Link { get; }

        #region Input Fields

        string Text { get; set; }
        string ClickableTextOne { get; set; }
        string ClickableTextTwo { get; set; }
        Color TextColor { get; set; }
        Color ClickableTextColor { get; set; }

        IMvxAsyncCommand ClickableTextOneClick { get; set; }
        IMvxAsyncCommand ClickableTextTwoClick { get; set; }

        /// <summary>
        /// Called MultipleTextLines here, while ILink names its flag for the same purpose
        /// MultipleLines.
        /// </summary>
        bool MultipleTextLines { get; set; }

        #endregion
    }
}
