/*
 * Describes a tab bar of toggle buttons with padding and a background color. The buttons are
 * replaced as a list through SetToggleButtons. It tracks a current index and reports clicks as an
 * int through an async command.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.ToggleButtons;

namespace MileFen.Core.Definitions.Molecules.TabBars;

public interface ITabBar
{
    float PaddingLeft { get; set; }
    float PaddingRight { get; set; }
    RgnColor BackgroundColor { get; set; }
    List<IToggleButton> ToggleButtons { get; }
    void SetToggleButtons(List<IToggleButton> toggleButtons, int indexInitialCheckedItem = -1);
    int ItemCount { get; }
    int CurrentIndex { get; set; }
    IMvxAsyncCommand<int> ToggleButtonClickedCommand { get; set; }
}
