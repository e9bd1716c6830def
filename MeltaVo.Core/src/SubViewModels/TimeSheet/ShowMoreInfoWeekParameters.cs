/*
 * Immutable pair of flags set in the constructor, telling whether a week's extra info is expanded
 * and whether it shows an error.
 */
using MileFen.Core.Resources.ColorSets;
using Color = System.Drawing.Color;


namespace MeltaVo.Core.SubViewModels.TimeSheet
{
    public class ShowMoreInfoWeekParameters
    {
        public ShowMoreInfoWeekParameters(bool isExpanded, bool isError)
        {
            IsError = isError;
            IsExpanded = isExpanded;
        }

        public bool IsExpanded { get; private set; }

        public bool IsError { get; private set; }
    }
}
