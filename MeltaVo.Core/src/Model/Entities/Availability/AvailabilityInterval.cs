/*
 * A stored availability time slot of one day, kept in the AVInterval table with its start and end
 * as strings and its type as a string that is parsed into a state. Every computed property is
 * marked Ignore, so none of them becomes a column, and each one is recomputed on every access from
 * Start, End, Type and the linked AvailabilityInfo. Display text, times and colour come from the
 * availability, language and text services resolved in the constructor. That constructor also runs
 * for each row the database layer builds.
 */
using System;
using System.Globalization;
using MileFen.Core.Extensions;
using SQLite;
using SQLiteNetExtensions.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Model.Entities.Availability
{
    [Table("AVInterval")]
    public class AvailabilityInterval
    {
        private const string TimeFormat = "HH:mm";

        /// <summary>
        /// Compared with AvailabilityInfo.EventName by an exact, case-sensitive match to flag a
        /// slot as BeenCalled.
        /// </summary>
        private const string BeenCalledEventText = "Afgebeld";
        
        private readonly IAvailabilityService mService;
        
        private readonly ILanguageService mLanguageService;
        
        private readonly ITextService mTextService;
        
        public AvailabilityInterval()
        {
            mService = DependencyUtils.Resolve<IAvailabilityService>();
            
            mLanguageService = DependencyUtils.Resolve<ILanguageService>();
            
            mTextService = DependencyUtils.Resolve<ITextService>();
        }
        
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        
        [ForeignKey(typeof(AvailabilityDay))]
        public int AvailabilityDayId { get; set; }
        
        public string Start { get; set; }
        
        public string End { get; set; }

        public string Type { get; set; }
        
        [ForeignKey(typeof(AvailabilityInfo))]
        public int AvailabilityInfoId { get; set; }
        
        /// <summary>
        /// With cascade all, reading, inserting or deleting an interval through the extension
        /// methods also handles its linked AvailabilityInfo row.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public AvailabilityInfo AvailabilityInfo { get; set; }
        
        [Ignore]
        public AvailabilityStates AvailabilityState
        {
            get
            {
                // The event name overrides Type: a slot whose event matches BeenCalledEventText
                // counts as BeenCalled whatever Type says. Otherwise Type is parsed into the enum.
                if (AvailabilityInfo != null && !String.IsNullOrEmpty(AvailabilityInfo.EventName) && BeenCalledEventText.Equals(AvailabilityInfo.EventName))
                {
                    return AvailabilityStates.BeenCalled;
                }
                
                return Type.ParseEnum<AvailabilityStates>();
            }
        }

        [Ignore]
        public DateTime DtStartDate => Start.Convert();

        [Ignore]
        public DateTime DtEndDate => End.Convert();
        [Ignore]
        public string StartTimeText => GetTimeText(DtStartDate);
        
        [Ignore]
        public string EndTimeText => GetTimeText(DtEndDate);
        
        /// <summary>
        /// A new CultureInfo is built from the current language code on each call, so times follow
        /// a language change without reloading.
        /// </summary>
        private string GetTimeText(DateTime time) => time.Convert(TimeFormat, new CultureInfo(mLanguageService.CurrentLanguageCode()));
        
        [Ignore]
        public string ColorHexCode => mService.GetBackgroundColor(AvailabilityState);
        
        /// <summary>
        /// The key comes from Type, lower-cased, with dots turned into underscores; for example,
        /// Type "Planned.Event" gives availability_states_planned_event.
        /// </summary>
        [Ignore]
        public string TitleLabelText => mTextService.Get($"availability_states_{Type.ToLower().Replace(".", "_")}");
        
        [Ignore]
        public string SubTitleLabelText => MessageUtils.GetText(AvailabilityState, mTextService);
        
        /// <summary>
        /// When AvailabilityInfo is null, the reason part is empty, leaving only the label text, a
        /// colon and a space.
        /// </summary>
        [Ignore]
        public string ReasonFullText => $"{mTextService.Format(MeltaVo.Core.Messages.Messages.availability_request_reason_message)}: {AvailabilityInfo?.SpecialAvailabilityReason ?? string.Empty}";
        
        [Ignore]
        public string DescriptionLabelText
        {
            get
            {
                // For planned, planned-event and been-called slots, the template gets five
                // arguments: start, end, task, location and customer. Other states get only start
                // and end. The key still uses Type even when the state came from the event name.
                if (AvailabilityState == AvailabilityStates.Planned || AvailabilityState == AvailabilityStates.Planned_Event || AvailabilityState == AvailabilityStates.BeenCalled)
                {
                    return mTextService.Get($"availability_detail_description.{Type.ToLower().Replace(".", "_")}", args: new object[]{ StartTimeText, EndTimeText, AvailabilityInfo.Task, AvailabilityInfo.Location, AvailabilityInfo.Customer });
                }
               
                return mTextService.Get($"availability_detail_description.{Type.ToLower().Replace(".", "_")}", args: new object[]{ StartTimeText, EndTimeText });
            }
        }
        
        /// <summary>
        /// Operative Description label text also showing reason or special availability
        /// </summary>
        [Ignore]
        public string DescriptionLabelWithReasonText
        {
            get
            {
                // Appends ": reason" only when a special availability reason is present; otherwise
                // the plain description is returned.
                if (AvailabilityInfo != null && !String.IsNullOrEmpty(AvailabilityInfo.SpecialAvailabilityReason))
                {
                    return $"{DescriptionLabelText}: {AvailabilityInfo.SpecialAvailabilityReason}";
                }

                return DescriptionLabelText;
            }
        }
    }
}
