/*
 * Builds a timesheet card for one placement inside an AsyncTask and adds it to a LinearLayout.
 * RunInBackground creates and configures the card, choosing its can't-submit message from the
 * placement's user rights. It wraps the card and the requested index in a
 * PlacementCardAppendResult. OnPostExecute, which AsyncTask runs on the UI thread, then calls
 * beforeAppend, adds the card and hands the result to onFinish.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Droid.Source.Widgets;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;

namespace MeltaVo.Droid.Source.Views.Timesheet.TimesheetList
{
    public class AppendPlacementCardsAsyncTask : AsyncTask<int, string, PlacementCardAppendResult>
    {
        private Context context;
        private readonly Placement placement;
        private readonly PlacementSheetTranslations translatedTexts;
        private readonly LinearLayout wrapperToAddTo;
        private readonly System.Action beforeAppend;
        private readonly System.Action<PlacementCardAppendResult> onFinish;
        private readonly ISheetTranslator sheetTranslator;

        public AppendPlacementCardsAsyncTask(Context context, LinearLayout wrapper, Placement placement, PlacementSheetTranslations translations, ISheetTranslator translator, System.Action beforeAppend, System.Action<PlacementCardAppendResult> onFinish)
        {
            this.context = context;
            this.wrapperToAddTo = wrapper;
            this.placement = placement;
            this.sheetTranslator = translator;
            this.translatedTexts = translations;
            this.beforeAppend = beforeAppend;
            this.onFinish = onFinish;
        }

        /// <summary>
        /// The first argument given to Execute is the target index, and no arguments give -1. For
        /// example, Execute(3) yields AppendedAtIndex 3, while Execute() yields -1.
        /// </summary>
        protected override PlacementCardAppendResult RunInBackground(params int[] @params)
        {
            var placementCardWidget = new PlacementTimesheetCardWidgetView(context);
            placementCardWidget.SetTranslator(sheetTranslator, true);
            placementCardWidget.Placement = placement;
            // When the placement's user rights allow writing hours as time, the card gets the
            // working-hours-not-supported text. In every other case, including a null placement or
            // null rights, it gets the can't-submit text.
            placementCardWidget.CantSubmitTimesheetMessage = ExpectsWorkingHours() ? translatedTexts.WorkingHoursNotSupportedMessage : translatedTexts.CantSubmitTranslatedMessage;
       
            int addAtIdx = @params.Length > 0 ? @params[0] : -1;
            var result = new PlacementCardAppendResult(placementCardWidget, addAtIdx);
            return result;
        }

        /// <summary>
        /// This returns false rather than throwing when the placement or its UserRights is null.
        /// </summary>
        private bool ExpectsWorkingHours()
        {
            return this.placement != null && this.placement.UserRights != null && this.placement.UserRights.WriteHoursAsTime;
        }

        /// <summary>
        /// beforeAppend runs before the card is attached, and onFinish runs after it, so onFinish
        /// sees the card already in the wrapper. AddView without an index appends at the end;
        /// AppendedAtIndex is only passed along to onFinish.
        /// </summary>
        protected override void OnPostExecute(PlacementCardAppendResult result)
        {
            //Append layout before calling the finish
            beforeAppend?.Invoke();
            wrapperToAddTo.AddView(result.CreatedCard); 

            onFinish?.Invoke(result);
        }
    }

    /// <summary>
    /// This pairs the created card with the index it was requested for, as it is handed to
    /// onFinish.
    /// </summary>
    public class PlacementCardAppendResult
    {
        public PlacementCardAppendResult(PlacementTimesheetCardWidgetView appendedCard, int appendIndex)
        {
            CreatedCard = appendedCard;
            AppendedAtIndex = appendIndex;
        }

        public PlacementTimesheetCardWidgetView CreatedCard { get; private set; }
        public int AppendedAtIndex { get; private set; }
    }

    /// <summary>
    /// Holds four translated texts, fixed at construction; the task here reads only the two
    /// can't-submit messages.
    /// </summary>
    public class PlacementSheetTranslations
    {
        public PlacementSheetTranslations(string cantsubmitTxt, string workhoursNotSupportedMessage, string defInfoTitle, string defInfoMsg)
        {
            CantSubmitTranslatedMessage = cantsubmitTxt;
            WorkingHoursNotSupportedMessage = workhoursNotSupportedMessage;
            DefaultInfoTitleTranslatedMessage = defInfoTitle;
            DefaultInfoMessageTranslatedMessage = defInfoMsg;
        }

        public string CantSubmitTranslatedMessage { get;private set; }
        public string WorkingHoursNotSupportedMessage { get; private set; }
        public string DefaultInfoTitleTranslatedMessage { get; private set; }
        public string DefaultInfoMessageTranslatedMessage { get; private set; }
    }
}
