/*
 * Describes a navigation bar with a left image button, a text field, two right image buttons and a
 * divider. Each button is paired with an image resource and an async command, and the divider has
 * its own sizing, color and hide flag.
 */
using System.Drawing;
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Buttons;

namespace MileFen.Core.Definitions.Molecules.NavigationBars;

public interface INavigationBar: IView
{
    IImageButton LeftImageButton { get; }
    ITextField TextField { get; }
    IImageButton FirstRightImageButton { get; }
    IImageButton SecondRightImageButton { get; }
    IDivider Divider { get; }
    /// <summary>
    /// Divider padding and height are set here, while the divider itself is exposed read-only
    /// through Divider.
    /// </summary>
    float DividerPaddingLeft { get; set; }
    float DividerPaddingRight { get; set; }
    float DividerHeight { get; set; }
    /// <summary>
    /// Uses RgnColor, whereas the tint and divider colors use System.Drawing.Color.
    /// </summary>
    RgnColor BackgroundColor { get; set; }
    Color TextAndButtonTintColor { get; set; }
    Color DividerBackgroundColor { get; set; }
    bool HideDivider { get; set; }
    string LeftImageButtonImageResource { get; set; }
    string FirstRightImageButtonImageResource { get; set; }
    string SecondRightImageButtonImageResource { get; set; }

    /// <summary>
    /// Each of these three commands matches, by name, LeftImageButton, FirstRightImageButton or
    /// SecondRightImageButton.
    /// </summary>
    IMvxAsyncCommand LeftImageButtonCommand { get; set; }
    IMvxAsyncCommand FirstRightImageButtonCommand { get; set; }
    IMvxAsyncCommand SecondRightImageButtonCommand { get; set; }
}
