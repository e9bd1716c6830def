/*
 * Holds fixed appearance values and user-facing texts for the placement timesheet card: colors for
 * line kinds, titles, info text and hour entries, plus text sizes, margins, paddings and message
 * strings. Every member is static readonly rather than const, so callers read the values at run
 * time instead of having them copied into their own code at compile time.
 */
using Android.Graphics;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard
{
    public static class PlacementTimesheetDefaults
    {
        public static readonly int MaxLineWidthPx = 1000;

        public static readonly Color BillableLineColor = Color.Aquamarine;
        public static readonly Color GeneralLineColor = Color.Beige;
        public static readonly Color MemoLineColor = Color.BurlyWood;
        public static readonly Color EnabledTitleTextColor = Color.DarkBlue;
        public static readonly Color DisabledTitleTextColor = Color.LightBlue;
        public static readonly Color InfoIconTintColor = Color.DarkGray;
        public static readonly Color InfoHeaderTextColor = Color.DarkGray;
        public static readonly Color InfoContentTextColor = Color.Black;
        public static readonly Color HourEntryTextColor = Color.White;
        public static readonly Color DisabledHourEntryColor = Color.LightGray;



        /// <summary>
        /// The info header and the info content share the same text size of 25.
        /// </summary>
        public static readonly int InfoContentTextSize = 25;
        public static readonly int InfoHeaderTextSize = 25;

        public static readonly int TitleTextSize = 30;
        public static readonly int SubtitleTextSize = 20;
        public static readonly int TemplateTextSize = 18;
        public static readonly int ItemTextSize = 17;
        public static readonly int OverviewSubviewMargins = 1;
        public static readonly int FooterLineMargins = 10;
        public static readonly Color LegendaTextColor = Color.DarkGray;
        public static readonly int LegendaTextSize = 20;
        public static readonly int SheetStatusPadding = 5;
        public static readonly int SheetStatusIconSize = 20;
        public static readonly int LegendaVerticalPadding = 5;
        public static readonly int MainSectionVerticalSpacing = 10;
        public static readonly int CantSubmitMessageTextSize = 18;
        /// <summary>
        /// These three messages are fixed English text held here, not looked up from resources.
        /// </summary>
        public static readonly string CantSubmitMessage = "You can't submit timesheets for this placement";
        public static readonly string DefaultInfoTitle = "more information";
        public static readonly string DefaultInfoContent = "Click one of the above rows to start adding hours";
        public static readonly Color CantSubmitTextColor = Color.Azure;
        /// <summary>
        /// DraftIcon and FoutIcon hold the same color value.
        /// </summary>
        public static readonly Color DraftIcon = Color.LightGoldenrodYellow;
        public static readonly Color FoutIcon = Color.LightGoldenrodYellow;

    }
}
