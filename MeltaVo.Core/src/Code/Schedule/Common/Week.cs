/*
 * A week header in the shift list, built by ShiftsMapper from week JSON or from a cached
 * WeekEntity. HasChangedShifts raises a property change through MvvmCross, while the other data
 * properties are plain. The title and last-refresh strings are formatted through the text service
 * that the constructor resolves. Each color is built from three color arguments through
 * OpcoOverrideColor. Computed members are JsonIgnore, so only the raw data, HasChangedShifts,
 * LastUpdatedDate and Sticky serialize.
 */
using System.Drawing;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Molecules.ListView;
using MileFen.Core.Extensions;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Schedule.Common
{
    public class Week : MvxNotifyPropertyChanged, IListHeader
    {
        /// <summary>
        /// Every Week, including each one the mapper creates, resolves this from the dependency
        /// container in its constructor.
        /// </summary>
        protected readonly ITextService TextService;

        private bool                _hasChangedShifts;
        public int                  Year            { get; set; }
        public int                  WeekNumber      { get; set; }
        public DateTime             StartDate       { get; set; }
        public DateTime             EndDate         { get; set; }
        public bool                 LoadedFromCache { get; set; }

        public Week()
        {
            TextService = DependencyUtils.Resolve<ITextService>();
        }

        [JsonIgnore]
        public string               FormattedTitle
        {
            // Fills the title template with the week number and both dates as day and short month.
            // It then strips every period from the whole string, template text included, such as a
            // period a culture puts after a short month name.
            get => TextService.Format(Messages.Messages.shiftweekitem_title, TextType.Title, WeekNumber, StartDate.Convert("dd MMM"), EndDate.Convert("dd MMM")).Replace(".", "");
        }

        public bool                 HasChangedShifts
        {
            get => _hasChangedShifts;
            // SetProperty stores the value and raises PropertyChanged only when the value differs
            // from the current one.
            set => SetProperty(ref _hasChangedShifts, value);
        }
        
        /// <summary>
        /// Defaults to the moment the Week is constructed. The JSON path leaves it at that, while
        /// the cache path overwrites it with the stored date.
        /// </summary>
        public DateTime             LastUpdatedDate { get; set; } = DateTime.Now;

        [JsonIgnore]
        public string               FormattedLastUpdatedDate
        {
            // Strips periods the same way as the title, here from a date with short weekday, day,
            // short month, year and 24-hour time.
            get => TextService.Format(Messages.Messages.shiftweekitem_last_refresh_text, TextType.Label, LastUpdatedDate.Convert("ddd dd MMM yyyy HH:mm")).Replace(".", "");
        }

        public bool                 Sticky { get; set; } = true;

        
        #region LanvevexWarningMessage
        
        /// <summary>
        /// Each getter builds a new OpcoOverrideColor from one SolneriaColors, one RalrenorColors
        /// and one PrinoraColors value and converts it to Color on every read.
        /// </summary>
        [JsonIgnore]
        public Color                PageBackgroundColor
        {
            get => (Color)new OpcoOverrideColor((RgnColor)SolneriaColors.BrandQuaternary,
                                                (RgnColor)RalrenorColors.BrandPrimary1,
                                                (RgnColor)PrinoraColors.Grey10);
        }

        [JsonIgnore]
        public Color                WeekNumberTextTintColor
        {
            get => (Color)new OpcoOverrideColor((RgnColor)SolneriaColors.BrandTertiary,
                                                (RgnColor)RalrenorColors.UIWhite,
                                                (RgnColor)PrinoraColors.BrandSecondary1);
        }

        [JsonIgnore]
        public Color                LastRefreshTextTintColor
        {
            get => (Color)new OpcoOverrideColor((RgnColor)SolneriaColors.BrandSecondary,
                                                (RgnColor)RalrenorColors.UIGrey60,
                                                (RgnColor)PrinoraColors.BrandSecondary1);
        }

        
        /// <summary>
        /// Uses the same three colors as WeekNumberTextTintColor.
        /// </summary>
        [JsonIgnore]
        public Color                ImageTintColor
        {
            get => (Color)new OpcoOverrideColor((RgnColor)SolneriaColors.BrandTertiary,
                                                (RgnColor)RalrenorColors.UIWhite,
                                                (RgnColor)PrinoraColors.BrandSecondary1);
        }
        
        [JsonIgnore] public string                 ImageResource
            => "basic_warning";

        #endregion
    }
}
