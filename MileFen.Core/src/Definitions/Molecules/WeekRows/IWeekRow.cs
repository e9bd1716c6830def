/*
 * A week row container with one settable day block for each weekday from Monday to Sunday. It
 * shares a background, row type and interactable flag, has a command that receives the block
 * requesting focus, and has ClearFocus.
 */
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.WeekRows;

public interface IWeekRow :
    IContainer
{
    DayBlockBackground DayBlockBackGround { get; set; }
    WeekRowType WeekRowType { get; set; }
    bool Interactable { get; set; }
    
    IDayBlock DayBlockMonday { get; set; }
    IDayBlock DayBlockTuesday { get; set; }
    IDayBlock DayBlockWednesday { get; set; }
    IDayBlock DayBlockThursday { get; set; }
    IDayBlock DayBlockFriday { get; set; }
    IDayBlock DayBlockSaturday { get; set; }
    IDayBlock DayBlockSunday { get; set; }
    
    IMvxAsyncCommand<IDayBlock> DayBlockFocusRequestedCommand { get; set; }
    
    void ClearFocus();
}
