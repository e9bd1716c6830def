/*
 * One day cell of a week row: interaction and content states, background, an interactable flag,
 * row type, an untyped value, and read-only text and weekday.
 */
using System;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.WeekRows;

public interface IDayBlock :
    IContainer
{
    DayBlockInteractionState InteractionState { get; set; }
    DayBlockContentState ContentState { get; set; }
    DayBlockBackground DayBlockBackGround { get; set; }
    bool Interactable { get; set; }
    WeekRowType WeekRowType { get; set; }
    object Value { get; set; }
    string Text { get; }
    DayOfWeek DayOfWeek { get; }
}
