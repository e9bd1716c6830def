/*
 * Extends the base notice with a link, body text and two clickable text spans that share one
 * color, each span with its own async click command.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.Links;

namespace MileFen.Core.Definitions.Molecules.Notices;

public interface ILinkNotice: IBaseNotice
{
    ILink Link { get; }
    string Text { get; set; }
    string ClickableTextOne { get; set; }
    string ClickableTextTwo { get; set; }
    Color ClickableTextColor { get; set; }
    float LineHeightScaleForTextSize { get; set; }

    IMvxAsyncCommand ClickableTextOneClick { get; set; }
    IMvxAsyncCommand ClickableTextTwoClick { get; set; }
}
