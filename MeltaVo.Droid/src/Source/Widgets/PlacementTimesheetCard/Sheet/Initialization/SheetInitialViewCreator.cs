/*
 * Builds the empty view skeleton of a timesheet sheet: the outer wrapper with its status-icon
 * overlay, the header, the content area, the cannot-submit notice, the weekday legend and the line
 * and footer containers. Sizes, colours and drawables come from the style editor passed in. Plain
 * layouts and text views are made by a builder created from the same context, and inflated views
 * come from layout resources. Each method returns new views or small result objects that expose
 * the child views callers fill in later. The methods share only these three fields, so they can be
 * called in any order.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Subviews;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Legenda;
using MeltaVo.Droid;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Initialization
{
    public class SheetInitialViewCreator : Java.Lang.Object
    {

        public SheetInitialViewCreator(IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public SheetInitialViewCreator(Context context, PlacementSheetStyleEditor styleEditor) 
        {
            this.context = context;
            simpleViewBuilder = new SimpleSheetViewBuilder(context);
            this.styleEditor = styleEditor;
        }

        /// <summary>
        /// Stacks the icon wrapper and the content wrapper inside a FrameLayout, so the status icon
        /// overlays the top-left corner of the content instead of taking its own row.
        /// </summary>
        public SheetWrapperCreationResult CreateOverallWrapper()
        {
            var result = new SheetWrapperCreationResult();

            LinearLayout overAllWrapper = simpleViewBuilder.BuildLinearLayout(
                layoutParameters : new ViewGroup.LayoutParams ( LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent ),
                orientation : Orientation.Vertical);

            var rootLayout = new FrameLayout(context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent)
            };

            LinearLayout iconWrapper = simpleViewBuilder.BuildLinearLayout(
                layoutParameters: new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                orientation: Orientation.Vertical);

            // The same value pads the top and the left, so the icon sits equally far from both
            // edges.
            var iconLeftOffset = styleEditor.GetDimension(SheetDimension.StatusIconPadding);
            iconWrapper.SetPadding(iconLeftOffset, iconLeftOffset, 0, 0);

            var imageView = new ImageView(context);
            var iconSize = styleEditor.GetDimension(SheetDimension.StatusIconSize);
            imageView.LayoutParameters = new LinearLayout.LayoutParams(iconSize, iconSize);
            imageView.SetImageDrawable(
                styleEditor.GetDrawable(
                    SheetDrawables.StatusDraft,
                    new ColorDrawable(Color.Transparent)));
            // Tints the draft drawable with the draft-status colour.
            imageView.SetColorFilter(
                styleEditor.GetColorSetting(SheetColor.DraftStatusIcon));

            iconWrapper.AddView(imageView);

            // Sheet overlay icon
            rootLayout.AddView(iconWrapper);

            LinearLayout contentWrapper = simpleViewBuilder.BuildLinearLayout(
                layoutParameters: new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                orientation: Orientation.Vertical);
           
            // Centres the content horizontally under the overlaid icon.
            contentWrapper.SetGravity(GravityFlags.CenterHorizontal);

            rootLayout.AddView(contentWrapper);

            overAllWrapper.AddView(rootLayout);
            // Returns the outer layout to attach, the inner layout to fill and the icon view, so
            // callers can restyle the icon without searching the view tree.
            result.GlobalWrapper = overAllWrapper;
            result.ContentWrapper = contentWrapper;
            result.SheetIconImageView = imageView;
            return result;
        }

        /// <summary>
        /// Builds three stacked text views: company and function on top, then the day line. All
        /// three use the disabled title colour; company uses the title size, the other two use the
        /// subtitle size.
        /// </summary>
        public SheetHeaderCreationResult CreateNewHeader()
        {
            LinearLayout headerWrapper = simpleViewBuilder.BuildLinearLayout(
                layoutParameters: new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                orientation: Orientation.Vertical);

           var titleTextSize = styleEditor.GetTextSize(SheetTextSize.TitleTextSize);
            var subtitleTextSize = styleEditor.GetTextSize(SheetTextSize.SubtitleTextSize);
            var tvColor = styleEditor.GetColorSetting(SheetColor.TitleDisabled);

            AppCompatTextView companyTextView = simpleViewBuilder.BuildTextView(
                viewLayoutParams: new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                textSize: titleTextSize,
                color: tvColor,
                text: string.Empty);

            AppCompatTextView functionTextView = simpleViewBuilder.BuildTextView(
                viewLayoutParams: new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                textSize: subtitleTextSize,
                color: tvColor,
                text: string.Empty);

            AppCompatTextView dayTextView = simpleViewBuilder.BuildTextView(
                viewLayoutParams: new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                textSize: subtitleTextSize,
                color: tvColor,
                text: string.Empty);

            // The builder is given LinearLayout.LayoutParams, which derive from
            // MarginLayoutParams, so this cast yields the params object whose margins are set
            // below.
            var textViewLp = dayTextView.LayoutParameters as ViewGroup.MarginLayoutParams;
            // The day line gets four times the legend item padding above and below; for example,
            // padding 3 gives margins of 12.
            var margin = styleEditor.GetDimension(SheetDimension.LegendaItemVerticalPadding) * 4;
            textViewLp.BottomMargin = margin;
            textViewLp.TopMargin = margin;
            dayTextView.LayoutParameters = textViewLp;


            headerWrapper.AddView(companyTextView);
            headerWrapper.AddView(functionTextView);
            headerWrapper.AddView(dayTextView);

            // Placeholder text shown until the caller sets real values.
            companyTextView.Text = "Company name here...";
            functionTextView.Text = "Your function name here...";

            return new SheetHeaderCreationResult(headerWrapper, companyTextView, functionTextView, dayTextView);
        }


        /// <summary>
        /// Caps the line width at the style's maximum and adds the global section spacing above and
        /// below. The existing left and right padding are kept.
        /// </summary>
        public LinearLineWrapperLayout CreateContentWrapper()
        {
            var maximumLineWidth = styleEditor.GetDimension(SheetDimension.MaximumLineWidth);
            var verticalSpacing = styleEditor.GetGlobalDimension(GlobalDimension.GlobalVerticalSectionSpacing);

            LinearLineWrapperLayout contentWrapper = simpleViewBuilder.BuildLineWrapperLayout(
                layoutParameters: new LinearLayout.LayoutParams(LinearLineWrapperLayout.LayoutParams.MatchParent, LinearLineWrapperLayout.LayoutParams.WrapContent),
                orientation: Orientation.Vertical,
                maxWidth: maximumLineWidth);
            
            contentWrapper.SetPadding(contentWrapper.PaddingLeft, verticalSpacing, contentWrapper.PaddingRight, verticalSpacing);
            return contentWrapper;
        }

        public SheetCantSubmitCreationResult CreateCantSubmitContents()
        {
            // With a null root and attachToRoot false, the inflated view is returned unattached,
            // and the layout attributes of its root element are not applied until a parent adds
            // it.
            var layout = LayoutInflater.From(context).Inflate(Resource.Layout.sheet_cant_submit, null, false);
            var textView = layout.FindViewById<AppCompatTextView>(Resource.Id.sheet_cant_submit_description);
            textView.SetTextColor(styleEditor.GetColorSetting(SheetColor.TextCantSubmit));
            return new SheetCantSubmitCreationResult(layout, textView);
        }

        /// <summary>
        /// Inflates the legend and fills a holder with its seven weekday text views.
        /// </summary>
        public LegendaViewHolder CreateLegenda()
        {
            var creationResult = new LegendaViewHolder();
            var layout = LayoutInflater.From(context).Inflate(Resource.Layout.sheet_legenda, null, false);
            // Requires the inflated root to be a LinearLayout; otherwise Wrapper is null and the
            // visibility change below throws.
            creationResult.Wrapper = layout as LinearLayout;
            creationResult.MondayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_monday);
            creationResult.TuesdayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_tuesday);
            creationResult.WednesdayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_wednesday);
            creationResult.ThursdayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_thursday);
            creationResult.FridayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_friday);
            creationResult.SaturdayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_saturday);
            creationResult.SundayTextView = layout.FindViewById<AppCompatTextView>(Resource.Id.timesheet_legenda_sunday);

            // Starts hidden with Gone, so the legend takes no space until a caller shows it.
            creationResult.Wrapper.Visibility = ViewStates.Gone;

            creationResult.SetTextSize(styleEditor.GetTextSize(SheetTextSize.LegendaTextSize));
            creationResult.SetTextColor(styleEditor.GetColorSetting(SheetColor.LegendaText));

            var verticalSpacing = styleEditor.GetDimension(SheetDimension.LegendaItemVerticalPadding);
            // The item separator size is used as the width of the spacers between legend items.
            var iconSpacing = styleEditor.GetDimension(SheetDimension.ItemSeperatorSize);
            creationResult.SetVerticalPadding(verticalSpacing, verticalSpacing);
            creationResult.ApplySpacerWidth(iconSpacing);

            return creationResult;
        }

        /// <summary>
        /// An empty vertical container, full width, that grows with the hour lines added to it.
        /// </summary>
        public LinearLayout CreateHourLinesWrapper()
        {
            LinearLayout lineWrapper = simpleViewBuilder.BuildLinearLayout(
                layoutParameters: new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
                orientation: Orientation.Vertical);

            return lineWrapper;
        }

        /// <summary>
        /// Built the same way as the hour-lines wrapper, but kept separate for footer content.
        /// </summary>
        public LinearLayout CreateFooterWrapper()
        {
            LinearLayout footerWrapper = simpleViewBuilder.BuildLinearLayout(
               layoutParameters: new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent),
               orientation: Orientation.Vertical);

            return footerWrapper;
        }

        /// <summary>
        /// Used to create the FrameLayout and ImageView and the layout inflaters.
        /// </summary>
        private Context context;
        
        private PlacementSheetStyleEditor styleEditor;

        private SimpleSheetViewBuilder simpleViewBuilder;
    }

    /// <summary>
    /// The three views CreateOverallWrapper produces: GlobalWrapper is the view to attach to a
    /// parent, ContentWrapper receives the sheet sections, and SheetIconImageView is the status
    /// icon.
    /// </summary>
    public class SheetWrapperCreationResult
    {
        public LinearLayout GlobalWrapper
        {
            get;
            set;
        }

        public LinearLayout ContentWrapper
        {
            get;
            set;
        }

        public ImageView SheetIconImageView
        {
            get;
            set;
        }
    }
}
