/*
 * Drives the bottom popup in which one timesheet line is edited as billable or non-billable hours.
 * The constructor creates helpers and wires the editors' events; Initialize must then run before
 * any Start or StopEdit call, building the popup and fade views, the title and button skeleton and
 * the animator. A Start call stores input and receiver, notifies the view model, fills the popup
 * through the matching editor and shows it after its first layout. Save hands the editor's input
 * to CommitEdits, a confirmed delete hands it to TrashEdits, and both hide the popup, whose
 * contents are cleared when hiding finishes.
 */
using System;

using Android.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.OS;
using Java.Lang;

using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.InputState;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Model.Timesheet.Templates;
using MeltaVo.Core.ViewModels.TimeSheet;

using MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Animation;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Initialization;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Input;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.EditorViews.Editors;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Exception;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Translation;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Result;
using MeltaVo.Droid.Source.Views.Timesheet.Popup.Listeners.Measurement;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup
{
    /// <summary>
    /// This class is responsible for editing a single timesheet line
    /// </summary>
    public class TimesheetLineEditor : Java.Lang.Object
    {                
        /// <summary>
        /// Tag passed to LogTrace when removing the views fails in Destruct.
        /// </summary>
        private const string LogTag = nameof(TimesheetLineEditor);

        // Helper and utility classes
        private readonly FrameLayout decorView;
        /// <summary>
        /// Shared by the popup initializer and the animator, so both place the popup with the same
        /// calculation.
        /// </summary>
        private IPopupVerticalPositionCalculator popupPositionCalculator;
        private EditPopupInitializer popupInitializer;
        /// <summary>
        /// Created only in Initialize; its FinishedShowing and FinishedHiding events are what
        /// switch IsEditting on and off.
        /// </summary>
        private BottomPopupAnimator popupAnimator;
        private EditSkeletonBuilder skeletonBuilder;

        /// <summary>
        /// One editor per line kind, created once in the constructor and reused for every edit;
        /// StartEdit hands the popup's dynamic content area to whichever one matches the Start
        /// call.
        /// </summary>
        private BillableEditor billableEditor;
        /// <summary>
        /// Set by the matching Start call; PublishLineEditComitted and PublishLineTrashed pick the
        /// receiver that matches editState.
        /// </summary>
        private BillableHourLineEditResultReceiver billableResultReceiver;
        private NonBillableEditor nonBillableEditor;
        private NonBillableHourLineEditResultReceiver nonBillableResultReceiver;

        // State indicators
        private bool initialized = false;
        /// <summary>
        /// Set at the end of Destruct so Dispose does not run it a second time.
        /// </summary>
        private bool destructed = false;
        /// <summary>
        /// Chooses the kilometre wording for the delete confirmation; set by StartEdit and reset in
        /// StopEdit.
        /// </summary>
        private bool isWritingKm = false;

        // View references
        private RestrictableLinearLayout popupView = null;
        /// <summary>
        /// Dim layer behind the popup; handed to the animator and removed from the decor view by
        /// Destruct.
        /// </summary>
        private View backFadeView = null;
        private EditSkeletonViewHolder skeletonViewHolder = null;
        /// <summary>
        /// May be null; every command call below goes through null-conditional access and is not
        /// awaited.
        /// </summary>
        private TimeSheetSubmitViewModel viewModel = null;

        // Translation
        private ITimesheetEditorTranslator translator = null;

        // Edit mode state
        private TimesheetEditState editState = TimesheetEditState.NotEditting;
        /// <summary>
        /// The input from the last Start call; supplies the IsNewLine flag for the view model, the
        /// titles and the content for PresentEdit.
        /// </summary>
        private HourEditInput currentInput = null;

        /// <summary>
        /// Events which indicate the user wants to perform a specific action from the timesheet.
        /// </summary>
        public event EventHandler SaveEditOptionClicked;

        /// <summary>
        /// Used by the Xamarin.Android runtime to wrap an existing Java instance; it sets no
        /// fields, so such an instance has no helpers or editors.
        /// </summary>
        public TimesheetLineEditor(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {                
        }
                
        /// <summary>
        /// Without a translator, every text comes from the default passed to GetTranslation.
        /// </summary>
        public TimesheetLineEditor(FrameLayout activityDecor, TimeSheetSubmitViewModel viewModel) : this(activityDecor, new UndefinedPopupHeightCalculator(), viewModel)
        {
        }

        public TimesheetLineEditor(FrameLayout activityDecor, IMaxPopupHeightCalculator maxHeightCalculator, TimeSheetSubmitViewModel viewModel) : this(activityDecor, maxHeightCalculator, null, viewModel)
        {
        }

        /// <summary>
        /// Popup views are built by Initialize, not here; the constructor only creates helpers and
        /// subscribes to both editors so input changes can update the trash button.
        /// </summary>
        public TimesheetLineEditor(FrameLayout activityDecor, IMaxPopupHeightCalculator maxHeightCalculator, ITimesheetEditorTranslator translator, TimeSheetSubmitViewModel viewModel) 
        {
            this.viewModel = viewModel;
            decorView = activityDecor;
            this.translator = translator;

            // Initialize helper or utility classes
            popupPositionCalculator = new PopupPositionCalculator();
            popupInitializer = new EditPopupInitializer(decorView, maxHeightCalculator, popupPositionCalculator);
            skeletonBuilder = new EditSkeletonBuilder(activityDecor.Context);

            // Initialize edit layouts
            billableEditor = new BillableEditor(this.translator);
            billableEditor.HoursChanged += OnBillableHoursInputUpdate;
            billableEditor.PreSelectionChanged += OnBillablePreselectionChanged;
            billableEditor.EditPickerShown += OnShowEditPicker;
            nonBillableEditor = new NonBillableEditor(this.translator);
            nonBillableEditor.HoursChanged += OnNonBillableHoursInputUpdated;
            nonBillableEditor.EditPickerShown += OnShowEditPicker;

            // IsEditting stays false until the show animation has finished.
            IsEditting = false;
        }

        /// <summary>
        /// Method that initializes the whole TimesheetLineEditor class. Only when no exceptions are thrown from this method, the class can be ready-to-use.
        /// </summary>
        public void Initialize()
        {
            // Set up Background-, blurr- and dim-layers, the edit popup and position it on the Activity-provided ViewGroup
            EditPopupInititializationResult initializationResult = popupInitializer.InitializePopup();
            // Both views are kept so the animator can move them and Destruct can remove them from
            // the decor view.
            popupView = initializationResult.PopupView;
            backFadeView = initializationResult.BackFadeView;

            // Load and set up skeleton contents (title-area, button-area)
            InitializeSkeleton();

            // Now that we know all views are set up, we may initialize the animator
            InitializeAnimator();
            
            // Set last, so if any step above throws, CheckWhetherInitialized keeps refusing Start
            // and StopEdit calls.
            initialized = true;
        }

        /// <summary>
        /// Needs popupView from Initialize, because the skeleton is loaded into it.
        /// </summary>
        private void InitializeSkeleton()
        {
            // Load skeleton views
            skeletonViewHolder = skeletonBuilder.LoadSkeleton(popupView);

            // Set texts on buttons
            skeletonViewHolder.SaveButtonTextView.Text = GetTranslation(TimesheetEditorTexts.DoneEditting, "klaar");

            // Set up buttons
            skeletonViewHolder.CancelButton.Click += DeleteClicked;
            // The cancel button is wired to DeleteClicked, which asks for confirmation before the
            // line is trashed.
            skeletonViewHolder.SaveButton.Click += SaveClicked;
        }

        private void InitializeAnimator()
        {
            // Created after the skeleton exists so the animator receives the finished popup and
            // fade views.
            popupAnimator = new BottomPopupAnimator(popupPositionCalculator, decorView, backFadeView, popupView);
            popupAnimator.FinishedShowing += OnEditPopupShown;
            popupAnimator.FinishedHiding += OnEditPopupHidden;
        }

        /// <summary>
        /// Edit mode only counts as active once the popup is fully shown; until then CanStopEdit
        /// and HandleBackpress treat the editor as idle.
        /// </summary>
        private void OnEditPopupShown(object sender, EventArgs e)
        {            
            IsEditting = true;
        }

        /// <summary>
        /// Contents are removed only after the hide animation, so the popup does not go blank while
        /// still visible.
        /// </summary>
        private void OnEditPopupHidden(object sender, EventArgs e)
        {
            // Clear the popup's contents
            ClearPopupContents();
            IsEditting = false;
        }

        /// <summary>
        /// Raised by either editor when it shows a picker; scrolls the skeleton's scroll view
        /// toward its Bottom coordinate.
        /// </summary>
        private void OnShowEditPicker(object sender, EventArgs e)
        {
            skeletonViewHolder.ScrollView.SmoothScrollTo(0, skeletonViewHolder.ScrollView.Bottom);
        }

        private void ClearPopupContents()
        {
            // Before Initialize there is no skeleton view holder to clear.
            if (!initialized)
                return;

            // Clear dynamic content area
            skeletonViewHolder.DynamicContentLayout.RemoveAllViews();
        }

        /// <summary>
        /// Uses hours, not kilometres. The receiver and input are stored only once an edit can
        /// begin.
        /// </summary>
        public void StartBillableEdit(BillableHourEditInput input, BillableEditResultReceiver resultReceiver, IParcelable initialHourWidgetState = null)
        {
            // Throws when Initialize was not called; an edit that is already shown or still
            // animating is ignored before anything is stored.
            CheckWhetherInitialized();
            if (!CanStartEdit())
                return;
            editState = TimesheetEditState.EdittingBillable;
            currentInput = input;
            billableResultReceiver = resultReceiver;
            // This overload always edits hours; the one below lets the caller choose kilometres.
            StartEdit(billableEditor, initialHourWidgetState, false);
        }

        /// <summary>
        /// Same steps as the overload above, with useKilometers passed on to the editor and to the
        /// delete text choice.
        /// </summary>
        public void StartBillableEdit(BillableHourEditInput input, BillableEditResultReceiver resultReceiver, bool useKilometers, IParcelable initialHourWidgetState = null)
        {
            CheckWhetherInitialized();
            if (!CanStartEdit())
                return;
            editState = TimesheetEditState.EdittingBillable;
            currentInput = input;
            billableResultReceiver = resultReceiver;
            StartEdit(billableEditor, initialHourWidgetState, useKilometers);
        }

        /// <summary>
        /// Mirrors the billable start with the non-billable editor and receiver; kilometres are
        /// never used here.
        /// </summary>
        public void StartNonBillableEdit(NonBillableHourEditInput input, NonBillableEditResultReceiver resultReceiver, IParcelable initialHourWidgetState = null)
        {
            CheckWhetherInitialized();
            if (!CanStartEdit())
                return;
            // editState decides which editor and receiver later save, delete, input updates and
            // inspection calls use.
            editState = TimesheetEditState.EdittingNonBillable;
            currentInput = input;
            nonBillableResultReceiver = resultReceiver;
            StartEdit(nonBillableEditor, initialHourWidgetState, false);
        }

        // IMPORTANT NOTE:    Use IParcelable for initialHourWidgetState instead of a WeekInputState because we can now let Android itself take of the parceling and save state if needed.
        // For example: in case of an activity destroy and recreate, the contents of IParcelable are generally copied over into the newly created instance (this is Android Activity behaviour)
        private void StartEdit(SpecificEditor editor, IParcelable restorableHourInputWidgetParcelable, bool useKilometers)
        {
            // The Start methods have already checked Initialize and refused an edit while one is
            // showing or animating, before anything is stored or the view model is told.

            // Alert the VM
            viewModel?.OpenLineCommand?.ExecuteAsync(currentInput.IsNewLine);

            // Read by DeleteClicked to pick the kilometre wording of the confirmation.
            isWritingKm = useKilometers;

            // Set up a listener that allows us to show the popup the exact moment the edit contents have been loaded
            popupView.ViewTreeObserver.AddOnGlobalLayoutListener(new OnceExecutingLayoutListener(popupView, ShowEditor));

            // Loaded after the listener is registered, so the layout pass caused by the new
            // content reaches it; the listener runs ShowEditor once and then removes itself.
            LoadEditPopupContents(editor, useKilometers, restorableHourInputWidgetParcelable);
        }

        /// <summary>
        /// Publishes the commit before StopEdit, so the receiver gets the editor's input while the
        /// popup is still filled; SaveEditOptionClicked is raised last.
        /// </summary>
        private void SaveClicked(object sender, EventArgs e)
        {
            // Alert the VM
            viewModel?.ReadyLineCommand?.ExecuteAsync(null);

            PublishLineEditComitted();
            StopEdit();
            Raise(SaveEditOptionClicked);
        }

        /// <summary>
        /// The view model's delete command runs as soon as the button is pressed, before the user
        /// answers; the trash itself only happens in OnDeleteSlidingAlertProceed.
        /// </summary>
        private void DeleteClicked(object sender, EventArgs e)
        {            
            // Alert the VM
            viewModel?.DeleteLineCommand?.ExecuteAsync(null);

            MessageOption cancelOption = new MessageOption(GetTranslation(TimesheetEditorTexts.ConfirmLineDeletionCancelButton, "nee, verwijder niet"), OnDeleteSlidingAlertCancel);
            MessageOption proceedOption = new MessageOption(GetTranslation(TimesheetEditorTexts.ConfirmLineDeletionPositiveButton, "verwijder invoer"), OnDeleteSlidingAlertProceed);

            string title = GetTranslation(TimesheetEditorTexts.ConfirmLineDeletionTitle, "wil je deze invoer verwijderen?");
            // Both message keys share one default text, so without a translator kilometre lines
            // get the same hours wording.
            string desc = GetTranslation(isWritingKm ? TimesheetEditorTexts.ConfirmLineDeletionMessageKm : TimesheetEditorTexts.ConfirmLineDeletionMessage, "Wil je deze invoer verwijderen? De ingevoerde uren gaan dan verloren.");

            // Shows the confirmation through the IAppInteraction service; proceed, cancel and
            // close each report to their own view model command.
            DependencyUtils.Resolve<IAppInteraction>().ShowActionBox(title, desc, proceedOption, cancelOption, OnDeleteSlidingAlertClose);
        }

        /// <summary>
        /// Publishes the trash before hiding, while the editor still holds the input.
        /// </summary>
        private void DeleteAndStopEdits()
        {            
            PublishLineTrashed();
            StopEdit();
        }

        private System.Threading.Tasks.Task OnDeleteSlidingAlertProceed()
        {
            // Alert the VM
            viewModel?.DeleteLineSlidingAlertProceedCommand?.ExecuteAsync(null);

            DeleteAndStopEdits();

            // Returns a completed task because all work above finishes synchronously.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Cancel leaves the edit open; only the view model is told.
        /// </summary>
        private System.Threading.Tasks.Task OnDeleteSlidingAlertCancel()
        {
            // Alert the VM
            viewModel?.DeleteLineSlidingAlertCancelCommand?.ExecuteAsync(null);
            
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Passed as the action box's close callback; it only notifies the view model.
        /// </summary>
        private System.Threading.Tasks.Task OnDeleteSlidingAlertClose()
        {
            // Alert the VM
            viewModel?.DeleteLineSlidingAlertCloseCommand?.ExecuteAsync(null);

            return System.Threading.Tasks.Task.CompletedTask;
        }        

        private void LoadEditPopupContents(SpecificEditor editor, bool useKilometers, IParcelable restorableHourWidgetState = null)
        {
            // Resets the trash button to enabled for every new edit; later input updates may
            // disable it again.
            SetTrashEnabled(true);            
            UpdateEditTitles();
            // The editor fills the shared dynamic content area, which ClearPopupContents empties
            // again after hiding.
            editor.PresentEdit(skeletonViewHolder.DynamicContentLayout, currentInput, useKilometers, restorableHourWidgetState);
        }

        /// <summary>
        /// Called once by the layout listener after the filled popup's first layout pass.
        /// </summary>
        private void ShowEditor(View popup)
        {            
            popupAnimator.Show(true);
        }

        /// <summary>
        /// Falls back to empty strings when there is no placement, so titles of an earlier line do
        /// not remain.
        /// </summary>
        private void UpdateEditTitles()
        {
            string titleText = string.Empty;
            string subtitleText = string.Empty;
            
            if (currentInput != null && currentInput.Placement != null)
            {
                titleText = currentInput.Placement.CompanyName;
                subtitleText = currentInput.Placement.FunctionName;
            }

            skeletonViewHolder.TitleTextView.Text = titleText;
            skeletonViewHolder.SubtitleTextView.Text = subtitleText;
        }

        /// <summary>
        /// Also throws when Initialize was not called; ignored while not in edit mode or while
        /// animating, so it cannot interrupt the show animation.
        /// </summary>
        public void StopEdit()
        {
            CheckWhetherInitialized();

            if (!CanStopEdit())
                return;

            // Edit state, receivers and input stay set; IsEditting turns false only when the hide
            // animation finishes.
            isWritingKm = false;
            popupAnimator.Hide(true);
        }

        /// <summary>
        /// Only ever disables the trash button, when an input exists and the preselection fails
        /// validation; re-enabling comes from the next hours update.
        /// </summary>
        private void OnBillablePreselectionChanged(object sender, EventArgs e)
        {
            if (editState == TimesheetEditState.EdittingBillable && billableEditor.GetUserInput() != null)
            {
                if (!billableEditor.ValidateCurrentPreselection())
                    SetTrashEnabled(false);
            }
        }

        /// <summary>
        /// Enables trash only while some day has hours, minutes or kilometres; for example a week
        /// of all zeros disables it.
        /// </summary>
        private void OnBillableHoursInputUpdate(object sender, EventArgs args)
        {            
            if(editState == TimesheetEditState.EdittingBillable)
                SetTrashEnabled(billableEditor.GetUserInput().HasRegisteredHoursOrKilometers);   
        }

        private void OnNonBillableHoursInputUpdated(object sender, EventArgs args)
        {
            if (editState == TimesheetEditState.EdittingNonBillable)
                SetTrashEnabled(nonBillableEditor.GetUserInput().HasRegisteredHoursOrKilometers);
        }

        private void SetDoneEnabled(bool enabled)
        {
            skeletonViewHolder.SaveButton.Alpha = enabled ? 1f : 0.5f;
            skeletonViewHolder.SaveButton.Clickable = enabled;
            skeletonViewHolder.SaveButton.Enabled = enabled;
        }

        /// <summary>
        /// Disabled means half opacity with both Clickable and Enabled set to false.
        /// </summary>
        private void SetTrashEnabled(bool enabled)
        {
            skeletonViewHolder.CancelButton.Alpha = enabled ? 1f : 0.5f;
            skeletonViewHolder.CancelButton.Clickable = enabled;
            skeletonViewHolder.CancelButton.Enabled = enabled;
        }

        /// <summary>
        /// Uses editState to pick the receiver; with a missing receiver or editor nothing is
        /// published.
        /// </summary>
        private void PublishLineTrashed()
        {
            if (editState == TimesheetEditState.EdittingBillable && billableResultReceiver != null && billableEditor != null)
                billableResultReceiver.TrashEdits(billableEditor.GetUserInput());
            else if (editState == TimesheetEditState.EdittingNonBillable && nonBillableResultReceiver != null && nonBillableEditor != null)
                nonBillableResultReceiver.TrashEdits(nonBillableEditor.GetUserInput());
        }

        /// <summary>
        /// Same selection as PublishLineTrashed, but calls CommitEdits.
        /// </summary>
        private void PublishLineEditComitted()
        {
            if (editState == TimesheetEditState.EdittingBillable && billableResultReceiver != null && billableEditor != null)
                billableResultReceiver.CommitEdits(billableEditor.GetUserInput());
            else if (editState == TimesheetEditState.EdittingNonBillable && nonBillableResultReceiver != null && nonBillableEditor != null)
                nonBillableResultReceiver.CommitEdits(nonBillableEditor.GetUserInput());
        }

        #region State and validity checks

        private void CheckWhetherInitialized()
        {
            if(!initialized)
            {
                // Thrown by the Start methods and StopEdit, so a missing Initialize call shows up at once.
                throw new EditorNotInitializedException("Could not start/stop the edit-mode: Initialize() was not called. Please ensure to have called Initialize() before calling StartEdit() or StopEdit()");
            }
        }

        /// <summary>
        /// IsEditting is false during the show animation, so the IsAnimating check is what blocks a
        /// second start while the popup slides in.
        /// </summary>
        private bool CanStartEdit()
        {            
            if (IsEditting || popupAnimator.IsAnimating)
                return false;

            return CanAnimate(true);
        }

        /// <summary>
        /// Needs a fully shown popup; while hiding, IsEditting is still true and IsAnimating
        /// refuses a second hide.
        /// </summary>
        private bool CanStopEdit()
        {
            if (!IsEditting || popupAnimator.IsAnimating)
                return false;

            return CanAnimate(false);
        }

        private bool CanAnimate(bool isStart)
        {
            // Currently no additional checks are required
            return true;
        }

        #endregion

        #region Back press handling

        /// <summary>
        /// Consumes the back press whenever edit mode is active, even when StopEdit declines
        /// because an animation is running; returns false otherwise so the caller can handle it.
        /// </summary>
        public bool HandleBackpress()
        {
            if(IsEditting)
            {
                StopEdit();
                return true;
            }

            return false;
        }

        #endregion

        #region Indicator and inspection properties

        /// <summary>
        /// Set only by the constructor and the animator's finished callbacks.
        /// </summary>
        public bool IsEditting { get; private set; }

        /// <summary>
        /// Returns the editor's live input only during a shown non-billable edit, otherwise null.
        /// </summary>
        public NonBillableHourEditInput GetCurrentNonBillableInput()
        {
            if (IsEditting && editState == TimesheetEditState.EdittingNonBillable && nonBillableEditor != null)
                return nonBillableEditor.GetUserInput();

            return null;
        }

        /// <summary>
        /// Returns the editor's live input only during a shown billable edit, otherwise null.
        /// </summary>
        public BillableHourEditInput GetCurrentBillableInput()
        {
            if (IsEditting && editState == TimesheetEditState.EdittingBillable && billableEditor != null)
                return billableEditor.GetUserInput();

            return null;
        }

        /// <summary>
        /// Gives the hour widget's parcelable state for saving, to be passed back later as
        /// initialHourWidgetState; null when not editing or no edit kind is set.
        /// </summary>
        public IParcelable GetHoursWidgetStateParcelable()
        {
            if (!IsEditting)
                return null;

            switch (editState)
            {
                case TimesheetEditState.EdittingBillable:
                    return billableEditor != null ? billableEditor.GetHourInputWidgetParcelableState() : null;
                case TimesheetEditState.EdittingNonBillable:
                    return nonBillableEditor != null ? nonBillableEditor.GetHourInputWidgetParcelableState() : null;
            }

            return null;
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Can run with or without Initialize; each step checks what exists, so it unhooks only
        /// what was wired.
        /// </summary>
        public void Destruct()
        {
            // Unregister popup view/animator events
            if(initialized && popupAnimator != null)
            {
                popupAnimator.FinishedShowing -= OnEditPopupShown;
                popupAnimator.FinishedHiding -= OnEditPopupHidden;
            }
            
            if (skeletonViewHolder != null)
            {
                skeletonViewHolder.SaveButton.Click -= SaveClicked;
                skeletonViewHolder.CancelButton.Click -= DeleteClicked;
            }

            if(billableEditor != null)
            {
                billableEditor.HoursChanged -= OnBillableHoursInputUpdate;
                billableEditor.PreSelectionChanged -= OnBillablePreselectionChanged;
            }

            if(nonBillableEditor != null)
            {
                nonBillableEditor.HoursChanged -= OnNonBillableHoursInputUpdated;
            }

            // Remove popup from ViewGroup
            try
            {
                // Views were only added to the decor view by Initialize.
                if(initialized && decorView != null)
                {
                    // Remove fade view
                    if (backFadeView != null)
                        decorView?.RemoveView(backFadeView);

                    // Remove popup
                    if (popupView != null)
                        decorView?.RemoveView(popupView);
                }
            }
            catch(System.Exception e)
            {
                // Failures are logged, not rethrown, so Dispose still reaches base.Dispose.
                LogTrace.TaggedTrace(LogTag, "Remove from view error", e);
            }

            destructed = true;
        }

        /// <summary>
        /// Extra failsafe: ensures Destruct() has been called before disposal
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Skips Destruct when it was already called explicitly.
            if(!destructed)
            {
                Destruct();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Common

        /// <summary>
        /// Returns the default when there is no translator or its result is null or empty, so every
        /// text has a value.
        /// </summary>
        private string GetTranslation(TimesheetEditorTexts textIdentifier, string defaultText)
        {
            // when there's no translator, return the default text
            if (translator == null)
                return defaultText;

            string translation = translator.Translate(textIdentifier);

            return !string.IsNullOrEmpty(translation) ? translation : defaultText; // fall back to default text when empty;
        }

        /// <summary>
        /// The event is passed by value, so the null check and the call use the same delegate
        /// snapshot.
        /// </summary>
        private void Raise(EventHandler evt)
        {
            if (evt == null) return;
            evt.Invoke(this, new EventArgs());
        }

        #endregion
    }
}
