using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.Footer;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation.HourLines;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Initialization;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.Legenda;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet
{
    /// <summary>
    /// Class responsible for handling the visibility and amendments to the various sub-views contained within a timesheet-widget
    /// </summary>
    public class SheetViewManager : Java.Lang.Object
    {
        /// <summary>
        /// Everyone needs a log-tag, this is ours :)
        /// </summary>
        const string LogTag = "SheetViewManager";

        /// <summary>
        /// Name of the View property that ObjectAnimator drives; it must match the property exactly
        /// or the fade animates nothing.
        /// </summary>
        const string ObjectAnimAlpha = "alpha";
        /// <summary>
        /// Alpha end values for the fade: 0 is fully transparent, 1 fully opaque. They are passed
        /// as floats to ObjectAnimator.OfFloat.
        /// </summary>
        const int AlphaTransparent = 0;
        const int AlphaOpaque = 1;

        /// <summary>
        /// The duration that the visibility-reload of the widget should take.
        /// </summary>
        const int ReloadVisibilityAnimationDuration = 300;

        const int ViewReadjustmentMillis = 200;

        public Context Context { get; protected set; }

        /// <summary>
        /// The timesheet-card-view that is managed by this manager-instance
        /// </summary>
        PlacementTimesheetCardWidgetView timesheetCardView;
        LinearLayout globalContentsWrapper;
        LinearLayout contentWrapper;

        ImageView sheetIconImageView;
        LinearLayout headerView;
        LinearLayout centerView;
        View cantSubmitView;
        LinearLayout dataView;
        LinearLayout footerView;

        LegendaViewHolder legendaViewHolder;

        AppCompatTextView titleTextView;
        AppCompatTextView subtitleTextView;
        AppCompatTextView noteTextView;
        AppCompatTextView cantSubmitTextView;

        /// <summary>
        /// A set of int-values which can be shared with the custom UI-actions. This object is passed to the instances that
        /// represent the footer + the component-data of the widget. 
        /// </summary>
        SheetActionDefinition actionDefinition;
        TimesheetFooterPresenter footerPresenter;
        TimesheetLinesPresenter linePresenter;

        bool viewsInitialized = false;

        /// <summary>
        /// Constructor used by the Xamarin runtime when wrapping an existing Java peer; it must
        /// stay even though app code never calls it.
        /// </summary>
        public SheetViewManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Uses a fresh SheetActionDefinition, so the footer and hour-line presenters share an
        /// action set that no other caller holds.
        /// </summary>
        public SheetViewManager(PlacementTimesheetCardWidgetView widgetView) : this(widgetView, new SheetActionDefinition())
        {

        }

        /// <summary>
        /// The action definition is passed on unchecked; both presenters get this same instance, so
        /// a null here reaches both.
        /// </summary>
        public SheetViewManager(PlacementTimesheetCardWidgetView widgetView, SheetActionDefinition actionDefinition)
        {
            if (widgetView == null)
                throw new System.ArgumentException("widgetView cannot be null. Please provide a valid widgetView-instance.");

            this.actionDefinition = actionDefinition;

            Context = widgetView.Context;
            timesheetCardView = widgetView;

            // The presenters read the widget's StyleEditor at construction, so it must already be
            // assigned when this manager is built.
            footerPresenter = new TimesheetFooterPresenter(widgetView.Context, widgetView.StyleEditor, actionDefinition);
            linePresenter = new TimesheetLinesPresenter(widgetView.Context, widgetView.StyleEditor, actionDefinition);
        }

        /// <summary>
        /// Call this method to initialize the initial view-structure for the sheet and to apply the required initial attributes to the sub-views.
        /// This method should be called once during widget-initialization and should be followed by loading the upcoming timesheet-data.
        /// </summary>
        public void Initialize()
        {
            // Every view creator and every later colour and dimension lookup reads this
            // StyleEditor, so a missing one fails here with a clear message.
            if (timesheetCardView.StyleEditor == null)
                throw new ArgumentException("Could not initialize the sub-views for the sheet-card: styleEditor of the timesheet-card-view was null. Please ensure that the StyleEditor within the widget is instantiated before calling initialize()");

            SheetInitialViewCreator creator = new SheetInitialViewCreator(Context, timesheetCardView.StyleEditor);

            // Build order is fixed: the global wrapper holds the status icon and the content
            // wrapper that every later section is added to.
            var globalWrapperResult = creator.CreateOverallWrapper();
            globalContentsWrapper = globalWrapperResult.GlobalWrapper;
            sheetIconImageView = globalWrapperResult.SheetIconImageView;
            contentWrapper = globalWrapperResult.ContentWrapper;

            var headerResult = creator.CreateNewHeader();
            headerView = headerResult.HeaderWrapper;
            titleTextView = headerResult.TitleTextView;
            subtitleTextView = headerResult.SubtitleTextView;
            noteTextView = headerResult.NoteTextView;

            // Sections are added top to bottom, so the add order sets the visual order: header,
            // center (cant-submit, legend, hour lines), footer.
            contentWrapper.AddView(headerView);

            centerView = creator.CreateContentWrapper();

            var cantSubmitResult = creator.CreateCantSubmitContents();
            cantSubmitView = cantSubmitResult.Wrapper;
            cantSubmitTextView = cantSubmitResult.DescriptionTextView;

            centerView.AddView(cantSubmitView);


            legendaViewHolder = creator.CreateLegenda();
            centerView.AddView(legendaViewHolder.Wrapper);


            dataView = creator.CreateHourLinesWrapper();
            centerView.AddView(dataView);

            contentWrapper.AddView(centerView);

            footerView = creator.CreateFooterWrapper();
            contentWrapper.AddView(footerView);

            // The whole tree is attached to the card last, so the card never shows a half-built
            // sheet.
            timesheetCardView.AddView(globalContentsWrapper);

            // Only set after a full build; if any creator throws, the flag stays false and every
            // load call refuses to run.
            viewsInitialized = true;
        }

        public void LoadCantSubmitMessage(string message)
        {
            CheckViewsInitialized();

            // A null message shows as empty text rather than reaching the TextView.
            cantSubmitTextView.Text = message ?? string.Empty;
        }

        /// <summary>
        /// Redraws only the footer, using the placement the card already holds; the header, legend
        /// and rows keep their current content.
        /// </summary>
        public void ReloadInfo(ISheetTranslator translator)
        {
            CheckViewsInitialized();

            ReloadFooter(timesheetCardView.Placement, translator);
        }

        /// <summary>
        /// Call this method to display the data of a certain timesheet-placement within the sub-views of the timesheet-card. The placement-data
        /// will be rendered within the widget and will become interactive for the user. 
        /// </summary>
        /// <param name="placement"></param>
        public void LoadPlacement(Placement placement, bool animated, ISheetTranslator translator)
        {
            CheckViewsInitialized();

            // The fade-out runs first, the views reload while the card is invisible, and only then
            // does it fade back in, so the user never sees the content swap.
            if (animated)
            {
                // This catch only covers errors while starting the fade-out. An exception thrown
                // later from the animation callback does not come back here.
                try
                {
                    AnimateToInvisible(ReloadVisibilityAnimationDuration, () =>
                    {
                        LoadViewsForPlacement(placement, translator, () =>
                        {
                            AnimateToVisible(ReloadVisibilityAnimationDuration);
                        });
                    });
                }
                catch (System.Exception ex)
                {
                    LogTrace.TaggedTrace(LogTag, "An exception occurred while reloading the placement-data with animation. Loading the views without animation now", ex);

                    // The fallback loads straight away, with no fade. If the card had already
                    // begun fading, it may stay partly transparent.
                    LoadViewsForPlacement(placement, translator);
                }
            }
            else
            {
                LoadViewsForPlacement(placement, translator);
            }
        }

        /// <summary>
        /// The steps run in page order. finishedShowing runs only after all of them succeed, so an
        /// exception in any step stops the fade-in from starting.
        /// </summary>
        void LoadViewsForPlacement(Placement placement, ISheetTranslator translator, System.Action finishedShowing = null)
        {
            LoadBasicPlacementInfo(placement, translator);

            ReloadCantSubmitView(placement);

            UpdateLegendaView(placement, translator);

            LoadRows(placement);
            // The footer is only redrawn for a submittable or final placement, so in any other
            // state it keeps whatever it showed before.
            ReloadFooter(placement, translator);

            finishedShowing?.Invoke();
        }

        void AnimateToInvisible(int millis, System.Action onFinish)
        {
            // The fade targets the global wrapper, so the status icon fades together with the
            // content.
            var animator = ObjectAnimator.OfFloat(globalContentsWrapper, ObjectAnimAlpha, AlphaTransparent);
            animator.SetDuration(millis);
            // The listener gets both the animator and the callback; onFinish is the step that
            // loads the views while the sheet is hidden.
            animator.AddListener(new SheetReloadVisibilityAnimationListener(animator, onFinish));
            animator.Start();
        }

        void AnimateToVisible(int millis, System.Action onFinish = null)
        {
            var animator = ObjectAnimator.OfFloat(globalContentsWrapper, ObjectAnimAlpha, AlphaOpaque);
            animator.SetDuration(millis);
            animator.AddListener(new SheetReloadVisibilityAnimationListener(animator, onFinish));
            animator.Start();
        }

        /// <summary>
        /// Validate that the initialize() method has been called. If not an exception will be thrown. The sheet-views are only initialized (+tagged) when initialize() is
        /// called.
        /// </summary>
        void CheckViewsInitialized()
        {
            if (!viewsInitialized)
                throw new System.InvalidOperationException("Can not load or update views beacuse the sub-views are not created. Please be sure that Initialize() is called before loading any data/values.");
        }

        void LoadBasicPlacementInfo(Placement placement, ISheetTranslator translator)
        {
            // When a status icon is shown, the title and subtitle get equal padding on both sides
            // equal to the icon plus its padding, which keeps the text centred. Example: size 24
            // with padding 8 gives 8*2+24 = 40 px on each side.
            bool iconLoaded = LoadIconForPlacementStatus(placement, sheetIconImageView);
            sheetIconImageView.Visibility = iconLoaded ? ViewStates.Visible : ViewStates.Gone;

            var iconSize = timesheetCardView.StyleEditor.GetDimension(SheetDimension.StatusIconSize);
            var iconPadding = timesheetCardView.StyleEditor.GetDimension(SheetDimension.StatusIconPadding);

            int extraTitlePadding = iconPadding * 2 + iconSize;
            titleTextView.SetPadding(iconLoaded ? extraTitlePadding : 0, 0, iconLoaded ? extraTitlePadding : 0, 0);

            subtitleTextView.SetPadding(iconLoaded ? extraTitlePadding : 0, 0, iconLoaded ? extraTitlePadding : 0, 0);

            // With a null placement the header is cleared to empty text, not left showing the
            // previous placement.
            titleTextView.Text = placement != null ? placement.CompanyName : string.Empty;
            subtitleTextView.Text = placement != null ? placement.FunctionName : string.Empty;

            //Just... be sure! Make these extra sure these ids are unique because we use them for create/edit-transitions
            titleTextView.Id = Resource.Id.placement_service_name;
            subtitleTextView.Id = Resource.Id.placement_service_info;

            // The note only appears for placements not created by the user. Without a translator
            // the built-in fallback text is shown.
            noteTextView.Text = (placement != null && !placement.CreatedByUser()) ? Translate(translator, TimesheetTexts.CreatedByAdminText, "Deze uren zijn voor je ingevuld") : string.Empty;
            noteTextView.Visibility = placement != null && !placement.CreatedByUser() ? ViewStates.Visible : ViewStates.Gone;

            //Apply colors
            bool titleEnabled = placement != null && placement.CanSubmitTimesheet() && !placement.IsFinal();
            var titleEnabledColor = timesheetCardView.StyleEditor.GetColorSetting(SheetColor.TitleEnabled);
            var titleDisabled = timesheetCardView.StyleEditor.GetColorSetting(SheetColor.TitleDisabled);

            titleTextView.SetTextColor(titleEnabled ? titleEnabledColor : titleDisabled);
            subtitleTextView.SetTextColor(titleEnabled ? titleEnabledColor : titleDisabled);
            noteTextView.SetTextColor(titleEnabled ? titleEnabledColor : titleDisabled);
        }

        /// <summary>
        /// Load into the status-icon-imageview an icon which is suited for the placement-status. Please keep the following in mind:
        /// 
        /// 1. An icon needs to be available in the styletype-instance. The icon could be null in the styletype though
        /// 2. The placement-status should accommodate a visual marker 
        /// 
        /// </summary>
        /// <param name="placement">The placement for which the status-icon needs to be displayed.</param>
        /// <param name="imageView">The image-view that will contain the icon</param>
        /// <returns>Returns true if an icon has been loaded for the placement-status. Returns false if no drawable could be set</returns>
        bool LoadIconForPlacementStatus(Placement placement, ImageView imageView)
        {
            // With no placement or no image view, nothing is changed and the icon is reported as
            // not loaded, so the caller hides it.
            if (placement == null || imageView == null)
                return false;

            //Use a transparent drawable as the very-very initial default
            Drawable defaultDrawable = new ColorDrawable(Color.Transparent);

            // The error status is checked before the draft status, so a placement that is both
            // shows the error icon.
            if (placement.IsFout())
            {
                imageView.SetImageDrawable(timesheetCardView.StyleEditor.GetDrawable(SheetDrawables.StatusFout, defaultDrawable));
                // The tint goes on the status icon field, not on the imageView argument. The two
                // are the same view only when the caller passes that field, as
                // LoadBasicPlacementInfo does.
                sheetIconImageView.SetColorFilter(timesheetCardView.StyleEditor.GetColorSetting(SheetColor.DraftStatusFout));

                return true;
            }
            else if (placement.IsDraft())
            {
                imageView.SetImageDrawable(timesheetCardView.StyleEditor.GetDrawable(SheetDrawables.StatusDraft, defaultDrawable));
                sheetIconImageView.SetColorFilter(timesheetCardView.StyleEditor.GetColorSetting(SheetColor.DraftStatusIcon));

                return true;
            }
            else
            {
                // For other statuses the icon is cleared to transparent and false is returned, so
                // the caller hides it.
                imageView.SetImageDrawable(defaultDrawable);
                imageView.SetColorFilter(Color.Transparent);

                return false;
            }
        }

        void ReloadCantSubmitView(Placement placement)
        {
            // The message always comes from the card itself, replacing any text set earlier
            // through LoadCantSubmitMessage.
            cantSubmitTextView.Text = timesheetCardView.CantSubmitTimesheetMessage;

            // The block shows only for a placement that cannot be submitted and is not yet final.
            bool visible = placement != null && !placement.CanSubmitTimesheet() && !placement.IsFinal();
            cantSubmitView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        void UpdateLegendaView(Placement placement, ISheetTranslator translator)
        {
            //If we don't have a legenda-view, just stop: either it was already hidden or we could not create it. In both cases we won't need it further
            if (legendaViewHolder == null)
                return;

            // The legend uses Invisible, not Gone, so it keeps its space and the layout does not
            // jump between placements.
            if (legendaViewHolder.Wrapper != null)
                legendaViewHolder.Wrapper.Visibility = placement != null &&
                    ((placement.CanSubmitTimesheet() || placement.IsFinal()) && placement.HasHourLines()) ? ViewStates.Visible : ViewStates.Invisible;

            // The day labels are filled only when the legend is visible. Without a translator they
            // show the built-in fallbacks.
            if (placement != null && placement.HasHourLines() && (placement.CanSubmitTimesheet() || placement.IsFinal()))
            {
                legendaViewHolder.MondayTextView.Text = Translate(translator, TimesheetTexts.DayLabelMonday, "ma");
                legendaViewHolder.TuesdayTextView.Text = Translate(translator, TimesheetTexts.DayLabelTuesday, "di");
                legendaViewHolder.WednesdayTextView.Text = Translate(translator, TimesheetTexts.DayLabelWednesday, "wo");
                legendaViewHolder.ThursdayTextView.Text = Translate(translator, TimesheetTexts.DayLabelThursday, "do");
                legendaViewHolder.FridayTextView.Text = Translate(translator, TimesheetTexts.DayLabelFriday, "vr");
                legendaViewHolder.SaturdayTextView.Text = Translate(translator, TimesheetTexts.DayLabelSaturday, "za");
                legendaViewHolder.SundayTextView.Text = Translate(translator, TimesheetTexts.DayLabelSunday, "zo");
            }
        }

        void LoadRows(Placement placement)
        {
            linePresenter.PresentLines(dataView, placement);
        }

        void ReloadFooter(Placement placement, ISheetTranslator translator)
        {
            // In other states the footer is left as it is; presenting it is skipped, not cleared.
            if (placement != null && (placement.CanSubmitTimesheet() || placement.IsFinal()))
            {
                footerPresenter.PresentFooterForPlacement(footerView, placement, translator);
            }
        }

        /// <summary>
        /// Call this method upon deconstructing the sheet-card. This method will notify the footer/hour-line presenters to release/dismiss all event handlers.
        /// This method should be called before the widget is deconstructed.
        /// </summary>
        public void ClearAllEventHandlers()
        {
            // Call this before the card is torn down, so the presenters release the handlers they
            // attached to its views.
            footerPresenter.ClearAllEventHandlers();

            linePresenter.ClearAllClickHandlers();
        }

        /// <summary>
        /// Try to translate the value of a widget text-variable to it's actual text. If no translator was provided
        /// for the widget the def-value wil be returned.
        /// </summary>
        string Translate(ISheetTranslator translator, TimesheetTexts textId, string defValue = "")
        {
            // With a null translator the default is used. Whatever the translator returns, null
            // included, is passed on unchanged.
            return translator != null ? translator.Translate(textId) : defValue;
        }

    }
}
