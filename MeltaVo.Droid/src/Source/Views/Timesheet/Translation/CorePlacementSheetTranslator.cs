/*
 * Adapts the core timesheet translation service to the card widget's ISheetTranslator. It does
 * this by mapping each TimesheetTexts value to one TimesheetTextKey and returning the service's
 * text for that key.
 */
using System;
using MeltaVo.Core.Services;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;

namespace MeltaVo.Droid.Source.Views.Timesheet.Translation
{

    public class CorePlacementSheetTranslator : Java.Lang.Object, ISheetTranslator
    {
        /// <summary>
        /// This is the runtime wrapper constructor. It leaves CoreTranslationService null, so every
        /// translation then returns an empty string.
        /// </summary>
        public CorePlacementSheetTranslator(IntPtr handler, Android.Runtime.JniHandleOwnership transfer) : base(handler, transfer)
        {
        }

        /// <summary>
        /// The service may be null here; Translate checks for that on each call instead of failing
        /// at construction.
        /// </summary>
        public CorePlacementSheetTranslator(ITimesheetTranslationService coreSheetTranslationService)
        {
            CoreTranslationService = coreSheetTranslationService;
        }

        public ITimesheetTranslationService CoreTranslationService { get; private set; }

        /// <summary>
        /// Because this is an explicit interface implementation, it can only be called through an
        /// ISheetTranslator reference. It returns an empty string when there is no service and for
        /// any identifier not listed in the switch.
        /// </summary>
        string ISheetTranslator.Translate(TimesheetTexts textIdentifier)
        {
            if (CoreTranslationService == null)
            {
                return string.Empty;
            }

            switch (textIdentifier)
            {
                case TimesheetTexts.CreatedByAdminText: return CoreTranslationService.Get(TimesheetTextKey.CreatedByAdmin);
                // The card's day labels all use the short day keys, so a label shows the
                // abbreviated day name.
                case TimesheetTexts.DayLabelMonday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelMonday_Short);
                case TimesheetTexts.DayLabelTuesday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelTuesday_Short);
                case TimesheetTexts.DayLabelWednesday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelWednesday_Short);
                case TimesheetTexts.DayLabelThursday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelThursday_Short);
                case TimesheetTexts.DayLabelFriday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelFriday_Short);
                case TimesheetTexts.DayLabelSaturday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelSaturday_Short);
                case TimesheetTexts.DayLabelSunday: return CoreTranslationService.Get(TimesheetTextKey.DayLabelSunday_Short);
                case TimesheetTexts.MoreInformationNoHoursText: return CoreTranslationService.Get(TimesheetTextKey.MoreInformationNoHoursText);
                case TimesheetTexts.MoreInformationNoHoursHintText: return CoreTranslationService.Get(TimesheetTextKey.MoreInformationNoHoursHintText);
                case TimesheetTexts.MoreInformationHoursText: return CoreTranslationService.Get(TimesheetTextKey.MoreInformationHoursText);
                // The kilometer label reuses the same core key that the editor translator uses for
                // its kilometer abbreviation.
                case TimesheetTexts.LabelKilometer: return CoreTranslationService.Get(TimesheetTextKey.LabelKilometer);
            }

            return string.Empty;
        }
    }
}
