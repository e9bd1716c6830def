/*
 * Shift counts copied from ShiftsSummaryJson; ShiftsMapper leaves PeriodText unset.
 */
namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftsSummary
    {
        public int    TotalShifts        { get; set; }
        public int    ActionableShifts   { get; set; }
        public int    NewShifts          { get; set; }
        public int    ChangedShifts      { get; set; }
        public int    CancelledShifts    { get; set; }
        public string PeriodText         { get; set; }
    }
}
