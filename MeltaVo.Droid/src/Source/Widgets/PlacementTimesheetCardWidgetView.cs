using System;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Model.Timesheet.Lines;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Events;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Events.SpecializedArguments;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.MultiLingual;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit;

namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// Card that renders one placement's timesheet and turns taps on its rows, memo and footer into
    /// public events that carry that placement. All visual work goes through ViewManager. Styling
    /// goes through StyleEditor.
    /// </summary>
    public class PlacementTimesheetCardWidgetView : Controls.ContentCardView
    {
        private Placement mPlacement;

        private string mCantSubmitTimesheetMessage =
            PlacementTimesheetDefaults.CantSubmitMessage;

        private ISheetTranslator translator = new DefaultSheetTranslator();

        /// <summary>
        /// Runtime handle constructor: Init does not run here, so StyleEditor and ViewManager keep
        /// their defaults from this path.
        /// </summary>
        public PlacementTimesheetCardWidgetView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PlacementTimesheetCardWidgetView(Context context) : this(context, null)
        {
        }

        /// <summary>
        /// Calls the three-argument constructor with a fixed default style attribute, so both the
        /// context-only and the XML-inflation paths reach Init.
        /// </summary>
        public PlacementTimesheetCardWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, 2130969937)
        {
        }

        public PlacementTimesheetCardWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, attrs, defStyle);
        }

        /// <summary>
        /// Order matters here. StyleEditor is built first, from the same attrs and style as the
        /// card. The action set must exist before SheetViewManager is constructed. Initialize runs
        /// only once the manager is assigned.
        /// </summary>
        private void Init(Context context, IAttributeSet attrs, int defstyle)
        {
            // A fixed view id is assigned to every instance, so two cards in one hierarchy share
            // it.
            Id = Resource.Id.placement_timesheet_card;

            StyleEditor = new PlacementSheetStyleEditor(this, context, attrs, defstyle);

            #region Delegata Sheet Operations

            // The argument order must match SheetActionDefinition's constructor: three
            // template-row actions, three filled-line actions, then memo, footer opened, footer
            // closed. Swapping two with the same signature would compile but raise the wrong
            // event.
            SheetActionDefinition sheetActions = new SheetActionDefinition(
                RaiseBillabeRowClicked,
                RaiseKilometerRowClicked,
                RaiseNonBillabeRowClicked,
                RaiseFilledBillableLineClicked,
                RaiseFilledKilometerLineClicked,
                RaiseFilledNonBillableLineClicked,
                RaiseMemoClicked,
                RaiseFooterOpened,
                RaiseFooterClosed
            );

            ViewManager = new PlacementTimesheetCard.Sheet.SheetViewManager(this, sheetActions);

            #endregion

            ViewManager.Initialize();
        }

        /// <summary>
        /// Every load, reload and translator change funnels through here. It blocks the calling
        /// thread for 300 ms before handing the placement and the current translator to
        /// ViewManager.
        /// </summary>
        protected virtual void ReloadPlacementInformation(bool animated = false)
        {
            Thread.Sleep(300);

            ViewManager.LoadPlacement(Placement, animated, translator);
        }

        public PlacementSheetStyleEditor StyleEditor { get; private set; }

        protected PlacementTimesheetCard.Sheet.SheetViewManager ViewManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Placement is the Main Entrypoint Property for the Widget. Setting this render the whole Sheet
        /// </summary>
        public Placement Placement
        {
            get => mPlacement;
            // Unlike LoadPlacement, the setter accepts null, always reloads without animation, and
            // passes the value on as it is.
            set
            {
                mPlacement = value;
                ReloadPlacementInformation(false);
            }
        }

        /// <summary>
        /// Loads the Placement into the Sheet
        /// </summary>
        /// <param name="placement">The Placement which should be loaded</param>
        /// <param name="animated">If the Loading should be animated</param>
        public void LoadPlacement(Placement placement, bool animated = true)
        {
            // A null placement is ignored and the sheet keeps showing the previous one.
            if (placement == null) return;

            mPlacement = placement;
            
            ReloadPlacementInformation(animated);
        }

        /// <summary>
        /// Can set an alternative CantSubmitMessage 
        /// </summary>
        public string CantSubmitTimesheetMessage
        {
            get => mCantSubmitTimesheetMessage;
            // The new text is stored and pushed to the sheet right away, whether or not a
            // placement is loaded.
            set
            {
                mCantSubmitTimesheetMessage = value;
                ViewManager.LoadCantSubmitMessage(value);
            }
        }

        /// <summary>
        /// Gets the used Translator which is used in the Sheet. If no was set, the default translator is used
        /// </summary>
        public ISheetTranslator Translator => translator;

        /// <summary>
        /// Can be used to set an alternative Translator to the default one.
        /// </summary>
        /// <param name="translator">The new Translator</param>
        /// <param name="invalidateImmediately">Marks of the view should immediately uses the new Translator</param>
        public void SetTranslator(ISheetTranslator translator, bool invalidateImmediately = true)
        {
            // The translator is stored even when no reload happens. With invalidateImmediately
            // false, or before any placement is set, it takes effect on the next load.
            this.translator = translator;
            // Reload is skipped while no placement is set, so nothing is rendered for an empty
            // card.
            if (invalidateImmediately && Placement != null)
            {
                // The reload after a translator change is never animated.
                Reload();
            }
        }


        /// <summary>
        /// If the Sheet was not correctly reloaded, this can be used to force a reload
        /// </summary>
        /// <param name="animated">If should reload animated</param>
        public void Reload(bool animated = false)
        {
            ReloadPlacementInformation(animated);
        }

        #region Event relay operations
        
        /// <summary>
        /// Each relay reads Placement at the moment of the tap, so handlers receive the currently
        /// loaded placement, not the one shown when the row was built.
        /// </summary>
        protected void RaiseBillabeRowClicked(WorkingHoursLineTemplate template)
        {
            RaiseEvent(BillableTemplateRowClicked, new BillableRowTemplateClickedEventArgs(Placement, template));
        }

        protected void RaiseKilometerRowClicked(KilometersLineTemplate template)
        {
            RaiseEvent(KilometerTemplateRowClicked, new KilometerRowTemplateClickedEventArgs(Placement, template));
        }

        protected void RaiseNonBillabeRowClicked(OtherHoursLineTemplate template)
        {
            RaiseEvent(NonBillableTemplateRowClicked, new NonBillableRowTemplateClickedEventArgs(Placement, template));
        }

        protected void RaiseFilledBillableLineClicked(WorkingHoursLine line)
        {
            RaiseEvent(BillableLineClicked, new FilledBillableHoursLineClickedEventArgs(Placement, line));
        }

        protected void RaiseFilledKilometerLineClicked(KilometersLine line)
        {
            RaiseEvent(KilometerLineClicked, new FilledKilometersLineClickedEventArgs(Placement, line));
        }

        protected void RaiseFilledNonBillableLineClicked(HoursLine line)
        {
            RaiseEvent(NonBillableLineClicked, new FilledNonBillableHoursLineClickedEventArgs(Placement, line));
        }


        protected void RaiseMemoClicked()
        {
            RaiseEvent(MemoRowClicked, new PlacementSpecificEventArgs(Placement));
        }

        protected void RaiseFooterOpened()
        {
            RaiseEvent(FooterOpened, new PlacementSpecificEventArgs(Placement));
        }

        protected void RaiseFooterClosed()
        {
            RaiseEvent(FooterClosed, new PlacementSpecificEventArgs(Placement));
        }

        /// <summary>
        /// With no subscribers the tap is dropped silently. Handlers run synchronously on the
        /// raising thread, with this card as sender.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T args) where T : PlacementSpecificEventArgs
        {
            handler?.Invoke(this, args);
        }

        #endregion

        #region Delegate Events 

        /// <summary>
        /// Occurs when a Template (Billable) row got clicked. FYI: Templates are unfilled Rows, where you can create an Entry
        /// </summary>
        public event EventHandler<BillableRowTemplateClickedEventArgs> BillableTemplateRowClicked;

        /// <summary>
        /// Occurs when a Template (Kilometers) row got clicked. FYI: Templates are unfilled Rows, where you can create an Entry
        /// </summary>
        public event EventHandler<KilometerRowTemplateClickedEventArgs> KilometerTemplateRowClicked;

        /// <summary>
        /// Occurs when a Template (Non-Billable) row got clicked. FYI: Templates are unfilled Rows, where you can create an Entry
        /// </summary>
        public event EventHandler<NonBillableRowTemplateClickedEventArgs> NonBillableTemplateRowClicked;

        /// <summary>
        /// Occurs when a filled Billable row (Line) got clicked.
        /// </summary>
        public event EventHandler<FilledBillableHoursLineClickedEventArgs> BillableLineClicked;

        /// <summary>
        /// Occurs when a filled Kilometers row (Line) got clicked.
        /// </summary>
        public event EventHandler<FilledKilometersLineClickedEventArgs> KilometerLineClicked;

        /// <summary>
        /// Occurs when a filled Non-Billable row (Line) got clicked.
        /// </summary>
        public event EventHandler<FilledNonBillableHoursLineClickedEventArgs> NonBillableLineClicked;

        /// <summary>
        /// Occurs when the memo row got clicked.
        /// </summary>
        public event EventHandler<PlacementSpecificEventArgs> MemoRowClicked;

        /// <summary>
        /// Occurs when the footer has been opened.
        /// </summary>
        public event EventHandler<PlacementSpecificEventArgs> FooterOpened;

        /// <summary>
        /// Occurs when the footer has been closed.
        /// </summary>
        public event EventHandler<PlacementSpecificEventArgs> FooterClosed;
        
        #endregion

        #region Impl Details

        /// <summary>
        /// Event handlers held by ViewManager are cleared only on explicit disposal, not during
        /// finalization, before the base view is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadLayoutListeners();
            }

            base.Dispose(disposing);
        }

        private void UnloadLayoutListeners()
        {
            ViewManager.ClearAllEventHandlers();
        }

        #endregion
    }
}
