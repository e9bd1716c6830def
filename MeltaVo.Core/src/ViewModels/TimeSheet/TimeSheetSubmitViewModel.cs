/*
 * Drives the screen where one timesheet week is edited, saved as a draft or submitted. Initialize
 * takes the week and its TimesheetData from the navigation info service, or ReloadFromBundle
 * rebuilds them from saved state and makes the next Initialize skip that load; both paths end by
 * raising PlacementInfoReadyForEditting. Edits from the view arrive through UpdateInput, which
 * marks the sheet dirty and lets the Placements setter recompute CanSubmitTimesheets. Saving and
 * submitting go through ITimesheetService with success and failure callbacks. A successful result
 * is kept in savedUserEdits and, when the screen was opened from the overview, published as a
 * messenger message on the way out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.Utils;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.ViewModels.TimeSheet
{
    /// <summary>
    /// Implements IMvxViewModel&lt;string&gt; so navigation can hand over a week title through
    /// Prepare(string), while the week data itself comes from the navigation info service under
    /// NavigationArgumentKeyTimesheetInfo.
    /// </summary>
    public class TimeSheetSubmitViewModel : BaseViewModel, ITranslatedViewModel, IMvxViewModel<string>
    {
        private const string LogTag = nameof(TimeSheetSubmitViewModel);
        /// <summary>
        /// Key under which Initialize loads the TimesheetSubmissionInfo from
        /// INavigationInfoService; whoever navigates here must store the info under this same key,
        /// or Initialize returns without setting up a week.
        /// </summary>
        public const string NavigationArgumentKeyTimesheetInfo = "timesheet_submission_info";

        //
        // DEPENDENCIES
        //
        [MvxInject]
        public ITimesheetService TimesheetService { get; set; }

        /// <summary>
        /// Filled by MvvmCross property injection; Initialize uses it to load the
        /// TimesheetSubmissionInfo when none was restored from a bundle.
        /// </summary>
        [MvxInject]
        public INavigationInfoService NavigationArgumentService { get; set; }
        
        [MvxInject]
        public ITimesheetTranslationService TimesheetTranslationService { get; set; }


        //
        // MVVX COMMANDS
        //
        private IMvxCommand mSaveDraftClickCommand;
        /// <summary>
        /// Each command field is created on first access of its public property and reused
        /// afterwards, so the view always binds to the same command instance.
        /// </summary>
        private IMvxAsyncCommand mSubmitTimesheetsCommand;
        private IMvxAsyncCommand<ShowMoreInfoParameters> mShowMoreInfoCommand;
        private IMvxAsyncCommand mDeleteLineCommand;
        private IMvxAsyncCommand mDeleteLineSlidingAlertProceedCommand;
        private IMvxAsyncCommand mDeleteLineSlidingAlertCancelCommand;
        private IMvxAsyncCommand mDeleteLineSlidingAlertCloseCommand;
        private IMvxAsyncCommand mReadyLineCommand;
        private IMvxAsyncCommand<bool> mOpenLineCommand;
        private IMvxAsyncCommand<bool> mOpenMemoCommand;
        private IMvxAsyncCommand mReadyMemoCommand;

        public static string AnalyticsComponentName => ScreenAnalytics.TimeSheetSubmit;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Shown by SaveDraft and DoSubmitTimesheet and hidden again by every success and failure
        /// callback. SetProperty raises PropertyChanged only when the value actually changes,
        /// unlike the other setters here, which raise on every assignment.
        /// </summary>
        private bool _isLoaderVisible;
        public bool IsLoaderVisible
        {
            get => _isLoaderVisible;
            set => SetProperty(ref _isLoaderVisible, value);
        }
        
        //
        // DATA BINDING
        //
        private string mScreenTitle = string.Empty;
        private string mWeekTitle = string.Empty;
        private string mSubmitTimesheetText = string.Empty;
        private string mSubmittingMessage = string.Empty;
        private string mSubmittingReadyMessage = string.Empty;
        private string mConfirmSubmissionMessageText = string.Empty;
        private string mConfirmSubmissionTitleMessageText = string.Empty;
        private string mConfirmSubmissionPositiveOptionText = string.Empty;
        private string mConfirmSubmissionNegativeOptionText = string.Empty;
        private string mAccessPlacementDeniedText = string.Empty;        
        private string mWorkingHoursNotSupportedText = string.Empty;
        private string mMoreInformationTitle = string.Empty;
        private string mMoreInformationText = string.Empty;        
        private string mSaveDraftText = string.Empty;
        private string mSavingDraftMessage = string.Empty;
        private string mDraftSavedMessage = string.Empty;
        private string mConfirmExitTitle = string.Empty;
        private string mConfirmExitMessage = string.Empty;
        private string mConfirmExitConfirmText = string.Empty;
        private string mConfirmExitCancelText = string.Empty;

        /// <summary>
        /// Backing flags for the bindable state below; all start false until Initialize,
        /// ReloadFromBundle or a service callback sets them.
        /// </summary>
        private bool mIsEditFromList = false;
        private bool mHasUnsavedChanges = false;
        private bool mCanSubmitTimesheets = false;
        private bool mIsUpdatedAndSavedOrSubmitted = false;

        /// <summary>
        /// Holds the outcome of the last successful save or submit; PublishSavedSheetEdits reads it
        /// to tell the overview whether the week was updated or emptied.
        /// </summary>
        private TimesheetWeekSavedUserEditState savedUserEdits = new TimesheetWeekSavedUserEditState();
                
        /// <summary>
        /// True when the screen was reached from the timesheets overview; only then does
        /// PublishSavedSheetEdits send messages, and the flag is also passed to the service on save
        /// and submit.
        /// </summary>
        public bool IsFromTimesheetsOverview
        {
            get { return mIsEditFromList; }
            private set
            {
                mIsEditFromList = value;
                RaisePropertyChanged(() => IsFromTimesheetsOverview);
            }
        }

        /// <summary>
        /// Set after a save or submit that came back without error or warning; it is never reset to
        /// false within this class.
        /// </summary>
        public bool IsUpdatedAndSavedOrSubmitted
        {
            get { return mIsUpdatedAndSavedOrSubmitted; }
            private set
            {
                mIsUpdatedAndSavedOrSubmitted = value;
                RaisePropertyChanged(() => IsUpdatedAndSavedOrSubmitted);
            }
        }

        /// <summary>
        /// Read-only for bindings; the value changes only through UpdateScreenTitle, which raises
        /// the change notification itself.
        /// </summary>
        public override string ScreenTitle { get { return mScreenTitle; } }        
        public string WeekTitle 
        { 
            get { return mWeekTitle; } 
            set
            {                
                mWeekTitle = value;
                RaisePropertyChanged(() => WeekTitle);
            }
        }
        public string AccessPlacementDeniedText 
        { 
            get { return mAccessPlacementDeniedText; } 
            set
            {                
                mAccessPlacementDeniedText = value;
                RaisePropertyChanged(() => AccessPlacementDeniedText);
            }
        }
        public string WorkingHoursNotSupportedText 
        { 
            get { return mWorkingHoursNotSupportedText; } 
            private set
            {                
                mWorkingHoursNotSupportedText = value;
                RaisePropertyChanged(() => WorkingHoursNotSupportedText);
            }
        }
        public string SubmitTimesheetsText 
        { 
            get { return mSubmitTimesheetText;} 
            private set
            {                
                mSubmitTimesheetText = value;
                RaisePropertyChanged(() => SubmitTimesheetsText);
            }
        }
        public string ConfirmSubmitMessage 
        { 
            get { return mConfirmSubmissionMessageText; } 
            private set
            {                
                mConfirmSubmissionMessageText = value;
                RaisePropertyChanged(() => ConfirmSubmitMessage);
            }
        }
        public string ConfirmSubmitTitleMessage 
        { 
            get { return mConfirmSubmissionTitleMessageText; } 
            private set
            {                
                mConfirmSubmissionTitleMessageText = value;
                RaisePropertyChanged(() => ConfirmSubmitTitleMessage);
            }
        }
        public string ConfirmSubmitPositiveOptionText
        { 
            get { return mConfirmSubmissionPositiveOptionText; } 
            private set
            {                
                mConfirmSubmissionPositiveOptionText = value;
                RaisePropertyChanged(() => ConfirmSubmitPositiveOptionText);
            }
        }
        public string ConfirmSubmitNegativeOptionText 
        { 
            get { return mConfirmSubmissionNegativeOptionText; } 
            private set
            {                
                mConfirmSubmissionNegativeOptionText = value;
                RaisePropertyChanged(() => ConfirmSubmitNegativeOptionText);
            }
        }
        public string MoreInformationTitle 
        { 
            get { return mMoreInformationTitle; } 
            private set
            {                
                mMoreInformationTitle = value;
                RaisePropertyChanged(() => MoreInformationTitle);
            }
        }
        public string MoreInformationText 
        { 
            get { return mMoreInformationText; } 
            private set
            {                
                mMoreInformationText = value;
                RaisePropertyChanged(() => MoreInformationText);
            }
        }
        public string SaveDraftText 
        { 
            get { return mSaveDraftText; } 
            private set
            {                
                mSaveDraftText = value;
                RaisePropertyChanged(() => SaveDraftText);
            }
        }
        public string SavingDraftMessage 
        { 
            get { return mSavingDraftMessage; } 
            private set
            {                
                mSavingDraftMessage = value;
                RaisePropertyChanged(() => SavingDraftMessage);
            }
        }
        public string SubmittingMessage 
        { 
            get { return mSubmittingMessage; } 
            private set
            {                
                mSubmittingMessage = value;
                RaisePropertyChanged(() => SubmittingMessage);
            }
        }
        public string SubmittingReadyMessage 
        { 
            get { return mSubmittingReadyMessage; } 
            private set
            {                
                mSubmittingReadyMessage = value;
                RaisePropertyChanged(() => SubmittingReadyMessage);
            }
        }
        public string DraftSavedMessage 
        { 
            get { return mDraftSavedMessage; } 
            private set
            {                
                mDraftSavedMessage = value;
                RaisePropertyChanged(() => DraftSavedMessage);
            }
        }
        public string ConfirmExitTitle 
        { 
            get { return mConfirmExitTitle; } 
            private set
            {                
                mConfirmExitTitle = value;
                RaisePropertyChanged(() => ConfirmExitTitle);
            }
        }
        public string ConfirmExitMessage 
        { 
            get { return mConfirmExitMessage; } 
            private set
            {                
                mConfirmExitMessage = value;
                RaisePropertyChanged(() => ConfirmExitMessage);
            }
        }
        public string ConfirmExitConfirmText 
        { 
            get { return mConfirmExitConfirmText; } 
            private set
            {                
                mConfirmExitConfirmText = value;
                RaisePropertyChanged(() => ConfirmExitConfirmText);
            }
        }
        public string ConfirmExitCancelText 
        { 
            get { return mConfirmExitCancelText; } 
            private set
            {                
                mConfirmExitCancelText = value;
                RaisePropertyChanged(() => ConfirmExitCancelText);
            }
        }
        /// <summary>
        /// Reuses the back-button text from the base view model.
        /// </summary>
        public string CloseViewText { get { return StrBack; } }

        private TimesheetWeek mSelectedWeek;        
        /// <summary>
        /// Setting a week also overwrites WeekTitle with the week's ToString(), so a title handed
        /// in through Prepare(string) lasts only until a week is assigned.
        /// </summary>
        public TimesheetWeek SelectedWeek
        {
            get { return mSelectedWeek; }
            set
            {
                mSelectedWeek = value;
                RaisePropertyChanged(() => SelectedWeek);

                // Weektitle is different by design.
                WeekTitle = mSelectedWeek.ToString();
            }
        }

        private TimesheetData mTimesheetMetadata;
        /// <summary>
        /// Assigning metadata also replaces Placements with the metadata's list, which in turn
        /// recomputes CanSubmitTimesheets before this property's own change is raised.
        /// </summary>
        public TimesheetData TimesheetMetaData
        {
            get { return mTimesheetMetadata; }
            private set
            {
                mTimesheetMetadata = value;
                Placements = mTimesheetMetadata.Placements;
                RaisePropertyChanged(() => TimesheetMetaData);
            }
        }

        private List<Placement> mPlacements;
        /// <summary>
        /// Every assignment reruns UpdateSubmissionPossibility, so CanSubmitTimesheets follows the
        /// current list without a separate call.
        /// </summary>
        public List<Placement> Placements
        {
            get { return mPlacements; }
            private set
            {
                mPlacements = value;
                UpdateSubmissionPossibility();
                RaisePropertyChanged(() => Placements);
            }
        }

        /// <summary>
        /// Drives whether submitting is offered; only UpdateSubmissionPossibility assigns it.
        /// </summary>
        public bool CanSubmitTimesheets
        {
            get { return mCanSubmitTimesheets; }
            private set
            {
                mCanSubmitTimesheets = value;
                RaisePropertyChanged(() => CanSubmitTimesheets);
            }
        }

        /// <summary>
        /// Besides PropertyChanged, each assignment raises OnSaveableStateChanged, even when the
        /// value is unchanged, so listeners are told after every save, submit, failure or edit.
        /// </summary>
        public bool HasUnsavedChanges
        {
            get { return mHasUnsavedChanges; }
            private set
            {
                mHasUnsavedChanges = value;
                RaisePropertyChanged(() => HasUnsavedChanges);
                OnSaveableStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set true once a week and its metadata are in place, by Initialize or ReloadFromBundle,
        /// right before PlacementInfoReadyForEditting is raised; a view subscribing late can check
        /// this instead of waiting for the event.
        /// </summary>
        public bool PlacementInfoReady { get; set; }

        /// <summary>
        /// MvxCommand does not await its delegate, so executing this command returns as soon as the
        /// save has started; completion is reported through HandleSaveSuccess or HandleSaveFailure.
        /// </summary>
        public IMvxCommand SaveDraftClicked =>
            mSaveDraftClickCommand ?? (mSaveDraftClickCommand = new MvxCommand(async () => await SaveDraft()));

        //
        // INITIALIZATION
        //
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        /// <summary>
        /// Receives the string navigation parameter and shows it as the title until a SelectedWeek
        /// replaces it.
        /// </summary>
        public void Prepare(string weekTitle)
        {
            WeekTitle = weekTitle;
        }

        /// <summary>
        /// Set by ReloadFromBundle so the following Initialize keeps the restored state instead of
        /// loading navigation info over it; Initialize clears it again.
        /// </summary>
        private bool _restored = false;
        /// <summary>
        /// The week, metadata and overview flag for this screen; persisted as JSON in
        /// SaveStateToBundle so the screen can be rebuilt after the process is recreated.
        /// </summary>
        private TimesheetSubmissionInfo _submissionInformation;

        public override async Task Initialize()
        {
            await base.Initialize();

            // Translations are loaded here as well as in Prepare, so texts are current even when
            // Prepare did not run before Initialize.
            LoadTranslations();

            // Clears any loader left visible from before, for example after state restoration.
            IsLoaderVisible = false;

            // When ReloadFromBundle has already rebuilt the week, the rest of Initialize is
            // skipped and the flag is consumed, so a later Initialize loads normally.
            if (_restored)
            {
                _restored = false;
                return;               
            }
            
            // Only loaded when not already present, so navigation info is not read a second time
            // over info that is already set.
            if (_submissionInformation == null)
                _submissionInformation = await NavigationArgumentService.LoadNavigationInfo<TimesheetSubmissionInfo>(NavigationArgumentKeyTimesheetInfo);

            // Without the info, its metadata or its week there is nothing to edit; the screen
            // stays without a week and PlacementInfoReadyForEditting is not raised.
            if (_submissionInformation == null || _submissionInformation.TimesheetMetadata == null || _submissionInformation.Week == null)
            {
                return;
            }            

            {
                // SelectedWeek is set first so WeekTitle is right, then the metadata, whose setter
                // fills Placements and CanSubmitTimesheets.
                SelectedWeek = _submissionInformation.Week;
                TimesheetMetaData = _submissionInformation.TimesheetMetadata;
                IsFromTimesheetsOverview = _submissionInformation.IsFromTimesheetsOverview;
                // Repeats the check already done by the Placements setter, after
                // IsFromTimesheetsOverview is in place as well.
                UpdateSubmissionPossibility();

                PlacementInfoReady = true;
                // Tells the view that Placements can now be shown for editing; PlacementInfoReady
                // is set just before for views that subscribe later.
                PlacementInfoReadyForEditting?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stores the title, the submission info as JSON and the dirty flag, so ReloadFromBundle
        /// can rebuild the screen without the navigation info service.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        { 
            base.SaveStateToBundle(bundle);

            // Without a converter nothing beyond the base state is stored, including the title,
            // which needs no conversion.
            if (JsonConverter == null)
                return;

            if (!String.IsNullOrEmpty(WeekTitle))
                bundle.Data["WeekTitle"] = WeekTitle;
            if (_submissionInformation != null)
                bundle.Data["_submissionInformation"] = JsonConverter.SerializeObject(_submissionInformation);
            // The bool goes through the JSON converter, so it is stored as true or false text,
            // which bool.TryParse in ReloadFromBundle reads back.
            bundle.Data["HasUnsavedChanges"] = JsonConverter.SerializeObject(HasUnsavedChanges);
        }

        /// <summary>
        /// Counterpart of SaveStateToBundle: reads the three keys back, reapplies the submission
        /// info the same way Initialize does, and marks the view model as restored.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // With no data or converter nothing is restored and _restored stays false, so
            // Initialize falls back to loading navigation info.
            if (state?.Data == null || JsonConverter == null)
                return;

            // An empty stored title is ignored so it cannot blank out a title set elsewhere.
            if (state.Data.ContainsKey("WeekTitle"))
            {
                var graveWeektitle = state.Data["WeekTitle"];
                if (!String.IsNullOrEmpty(graveWeektitle))
                    WeekTitle = graveWeektitle;
            }
            if (state.Data.ContainsKey("_submissionInformation"))
            {
                var graveSubmitInfo = state.Data["_submissionInformation"];
                if (!String.IsNullOrEmpty(graveSubmitInfo))
                {
                    // The deserialized info is also kept in _submissionInformation, so the next
                    // SaveStateToBundle writes it out again.
                    _submissionInformation = JsonConverter.DeserializeObject<TimesheetSubmissionInfo>(graveSubmitInfo);

                    {
                        // Unlike Initialize, a missing week is tolerated here: the previous
                        // SelectedWeek and title stay, and metadata is still applied.
                        if (_submissionInformation.Week != null)
                            SelectedWeek = _submissionInformation.Week;
                        TimesheetMetaData = _submissionInformation.TimesheetMetadata;
                        IsFromTimesheetsOverview = _submissionInformation.IsFromTimesheetsOverview;
                        UpdateSubmissionPossibility();

                        // Raised here too, because Initialize will return early on this restore
                        // and would not raise it.
                        PlacementInfoReady = true;
                        PlacementInfoReadyForEditting?.Invoke(this, EventArgs.Empty);
                    }
                }

            }
            if (state.Data.ContainsKey("HasUnsavedChanges"))
            {
                var graveDirty = state.Data["HasUnsavedChanges"];
                if (!String.IsNullOrEmpty(graveDirty))
                {
                    // Text that does not parse as a bool, for example an empty or corrupted value,
                    // leaves HasUnsavedChanges as it was; a stored true makes the back button ask
                    // for confirmation again.
                    if (bool.TryParse(graveDirty, out var dirty))
                    {
                        HasUnsavedChanges = dirty;
                    }
                }
            }

            // Set last so the next Initialize skips its load, even when some keys were absent.
            _restored = true;
        }

        /// <summary>
        /// Used after a successful submit; publishes edits with the overview flag set and then
        /// closes. Being async void, callers do not wait for the close.
        /// </summary>
        private async void CloseView()
        {
            PublishSavedSheetEdits();
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Informs the overview about the last stored save or submit outcome, but only when this
        /// screen was opened from the overview.
        /// </summary>
        private void PublishSavedSheetEdits(bool ensureOverviewPageWillUpdate = true)
        {
            // Nothing is published when the screen was not opened from the overview.
            if (IsFromTimesheetsOverview && savedUserEdits != null) // Otherwise irrelevant.
            {
                // An emptied week takes precedence: the overview is told to remove the week by
                // year and week number; otherwise an updated week is sent. With neither, no
                // message is published.
                if (savedUserEdits.AllHoursCleared && TimesheetMetaData != null)
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxRemovedTimeSheetWeekMessage(this, TimesheetMetaData.Year, TimesheetMetaData.Week));
                
                else if (savedUserEdits.UpdatedWeek != null)
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxUpdatedTimeSheetWeekMessage(this, savedUserEdits.UpdatedWeek));

                // A request for special care :)
                if (ensureOverviewPageWillUpdate)
                    TimeSheetOverviewSubViewModel.DataChangedInSubmitPage = true;
            }
        }
        //
        // LOCALIZATION
        //
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            // Rebuilds every localized text in the new language, including the screen title.
            LoadTranslations();
        }

        /// <summary>
        /// Assigns each bindable text through its setter so each binding is notified; called from
        /// Prepare, Initialize and OnLanguageChanged.
        /// </summary>
        public void LoadTranslations()
        {
            // WeekTitle is recomputed from SelectedWeek when a week is selected. Otherwise a title
            // set by Prepare(string) or a restored bundle is kept.
            if (SelectedWeek != null)
                WeekTitle = SelectedWeek.ToString();
            SubmitTimesheetsText = Text.Format(Messages.Messages.timesheet_submit_submittimesheets_message, TextType.Default);
            SaveDraftText = Text.Format(Messages.Messages.timesheet_submit_savedraft_message, TextType.Default);
            SavingDraftMessage = Text.Format(Messages.Messages.timesheet_submit_savedraft_message, TextType.Default);
            SubmittingMessage = Text.Format(Messages.Messages.timesheet_submit_submitting_text, TextType.Default);
            SubmittingReadyMessage = Text.Format(Messages.Messages.timesheet_submit_submittingready_text, TextType.Default);
            DraftSavedMessage = Text.Format(Messages.Messages.timesheet_submit_savingdraft_message, TextType.Default);
            ConfirmSubmitMessage = Text.Format(Messages.Messages.timesheet_submit_submitconfirm_text, TextType.Default);
            ConfirmSubmitTitleMessage = Text.Format(Messages.Messages.timesheet_submit_submitconfirm_title_text, TextType.Default);
            ConfirmSubmitPositiveOptionText = Text.Format(Messages.Messages.timesheet_submit_submitconfirm_submit_text, TextType.Default);
            ConfirmSubmitNegativeOptionText = Text.Format(Messages.Messages.timesheet_submit_submitconfirm_back_text, TextType.Default);
            AccessPlacementDeniedText = Text.Format(Messages.Messages.timesheet_submit_validationmessages_accessdenied_message, TextType.Default);
            WorkingHoursNotSupportedText = Text.Format(Messages.Messages.timesheet_submit_validationmessages_workhoursnotsupported_message, TextType.Default);
            MoreInformationTitle = Text.Format(Messages.Messages.timesheet_submit_moreinformation_title, TextType.Default);
            MoreInformationText = Text.Format(Messages.Messages.timesheet_submit_moreinformation_message, TextType.Default);
            ConfirmExitTitle = Text.Format(Messages.Messages.timesheet_submit_confirmexit_title_message, TextType.Default);
            ConfirmExitMessage = Text.Format(Messages.Messages.timesheet_submit_confirmexit_message_message, TextType.Default);
            ConfirmExitConfirmText = Text.Format(Messages.Messages.timesheet_submit_confirmexit_confirm_message, TextType.Default);
            ConfirmExitCancelText = Text.Format(Messages.Messages.timesheet_submit_confirmexit_cancel_message, TextType.Default);
            // The screen title goes through UpdateScreenTitle because ScreenTitle has no setter.
            UpdateScreenTitle(Text.Format(Messages.Messages.timesheet_submit_screentitle_message, TextType.Default));
        }

        /// <summary>
        /// Sets the backing field directly and raises the change for ScreenTitle, which is
        /// otherwise read-only.
        /// </summary>
        private void UpdateScreenTitle(string newText)
        {
            mScreenTitle = newText;
            RaisePropertyChanged(() => ScreenTitle);
        }

        //
        // BACK COMMAND OVERRIDE - Inject handling in it
        //
        protected override async Task ExecuteBackCommand()
        {
            // With unsaved edits the user must confirm leaving through an action box; nothing is
            // closed here.
            if (HasUnsavedChanges)
            {
                CloseConfirmed();
            }
            else
            {
                // Without unsaved edits the stored outcome is published without setting the
                // overview's static data-changed flag, then the base back handling runs.
                PublishSavedSheetEdits(false);
                await base.ExecuteBackCommand();
            }
        }

        /// <summary>
        /// Shows the leave-without-saving dialog; only the positive option closes the screen, the
        /// negative option and dismissing the box complete without doing anything.
        /// </summary>
        private void CloseConfirmed()
        {
            MessageOption positiveOption = new MessageOption(ConfirmExitConfirmText, async () => await CloseConfirmedProceed());
            MessageOption negativeOption = new MessageOption(ConfirmExitCancelText, CloseConfirmedCancel);

            AppInteraction.ShowActionBox(ConfirmExitTitle, ConfirmExitMessage, positiveOption, negativeOption, CloseConfirmedClose);
        }

        /// <summary>
        /// Publishes the last saved outcome, so edits saved earlier still reach the overview, then
        /// closes without saving the pending changes.
        /// </summary>
        private async Task CloseConfirmedProceed()
        {
            PublishSavedSheetEdits(false);
            await NavigationService.Close(this);
        }


        private Task CloseConfirmedCancel()
        {
            return Task.CompletedTask;
        }

        private Task CloseConfirmedClose()
        {
            return Task.CompletedTask;
        }

        //
        // SAVE DRAFT
        //
        private async Task SaveDraft()
        {
            // The loader stays visible until one of the two callbacks runs.
            IsLoaderVisible = true;
            // The whole metadata object, whose Placements list the view edits, is sent to the
            // service; the result comes back through HandleSaveSuccess or HandleSaveFailure.
            await TimesheetService.SaveTimesheetWeek(mTimesheetMetadata, IsFromTimesheetsOverview, HandleSaveSuccess, HandleSaveFailure);
        }

        //
        // TIME CHANGED
        //
        private IMvxCommand _timeChangedCommand;
        public IMvxCommand TimeChangedCommand =>
            _timeChangedCommand ?? (_timeChangedCommand = new MvxCommand(async () => await ExecuteTimeChangedCommand()));

        private Task ExecuteTimeChangedCommand()
        {
            return Task.CompletedTask;
        }

        //
        // SAVE DRAFT RESULT HANDLING
        //
        private Task HandleSaveSuccess(TimesheetUpdateResult result)
        {            
            {
                // Runs before this result is stored, so it publishes whatever savedUserEdits held
                // from an earlier successful save or submit and sets the overview's data-changed
                // flag.
                PublishSavedSheetEdits(true);

                IsLoaderVisible = false;
                // A result with an error counts as not saved: the sheet stays dirty and the
                // service's message is shown with an empty title.
                if (result.HasError)
                {
                    HasUnsavedChanges = true;
                    AppInteraction.ShowMessage(string.Empty, result.ErrorMessage);
                }
                else
                {
                    // Week number and the first placement's FunctionName are sent as parameters,
                    // each falling back to an empty string when metadata or placements are
                    // missing.
                    SendAnalytics(AnalyticsEvents.event_save_timesheet_hours, new Dictionary<string, object>()
                    {
                        { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                        { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
                    });

                    // Records whether the week was updated or emptied, for the next
                    // PublishSavedSheetEdits.
                    StoreSuccesfullySavedUserEdits(result);

                    // Clearing the dirty flag makes a later back press leave without the
                    // confirmation dialog.
                    HasUnsavedChanges = false;
                    IsUpdatedAndSavedOrSubmitted = true;
                    AppInteraction.PopTextShort(DraftSavedMessage, false);
                }

                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// Transport or service failure: the sheet is kept dirty and error display is left to the
        /// base HandleErrorServiceResponse.
        /// </summary>
        private async Task HandleSaveFailure(ServiceStatus status)
        {
            IsLoaderVisible = false;
            HasUnsavedChanges = true;
            await HandleErrorServiceResponse(status);
        }

        //
        // SHOW MORE INFO
        //
        public IMvxAsyncCommand<ShowMoreInfoParameters> ShowMoreInfoCommand =>
            mShowMoreInfoCommand ?? (mShowMoreInfoCommand = new MvxAsyncCommand<ShowMoreInfoParameters>(async (info) => await ExecuteShowMoreInfoCommand(info)));

        private Task ExecuteShowMoreInfoCommand(ShowMoreInfoParameters parameters)
        {
            return Task.CompletedTask;
        }

        //
        // EDIT A LINE
        //
        public IMvxAsyncCommand<bool> OpenLineCommand =>
            mOpenLineCommand ?? (mOpenLineCommand = new MvxAsyncCommand<bool>(async (b) => await ExecuteOpenLineCommand(b)));

        private Task ExecuteOpenLineCommand(bool isNewLine)
        {
            return Task.CompletedTask;
        }

        //
        // EDIT A MEMO
        //
        public IMvxAsyncCommand<bool> OpenMemoCommand =>
            mOpenMemoCommand ?? (mOpenMemoCommand = new MvxAsyncCommand<bool>(async (b) => await ExecuteOpenMemoCommand(b)));
        
        /// <summary>
        /// Remembers whether the open memo is new; ExecuteReadyMemoCommand reads it to pick between
        /// the log and edit memo analytics events.
        /// </summary>
        private bool _isNewMemo = false;
        private Task ExecuteOpenMemoCommand(bool isNewLine)
        {
            _isNewMemo = isNewLine;
            return Task.CompletedTask;
        }

        //
        // READY SAVING MEMO
        //
        public IMvxAsyncCommand ReadyMemoCommand =>
            mReadyMemoCommand ?? (mReadyMemoCommand = new MvxAsyncCommand(async () => await ExecuteReadyMemoCommand()));

        /// <summary>
        /// Only sends analytics: a memo opened as new is reported as logged, any other as edited.
        /// Both carry the same week and job parameters.
        /// </summary>
        private Task ExecuteReadyMemoCommand()
        {
            if (_isNewMemo)
            {
                SendAnalytics(AnalyticsEvents.event_log_timesheet_memo, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                    { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
                });
            }
            else
            {
                SendAnalytics(AnalyticsEvents.event_edit_timesheet_memo, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                    { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
                });
            }

            return Task.CompletedTask;
        }

        //
        // EDIT-RELATED: DELETE A LINE
        //
        public IMvxAsyncCommand DeleteLineCommand =>
            mDeleteLineCommand ?? (mDeleteLineCommand = new MvxAsyncCommand(async () => await ExecuteDeleteLineCommand()));
        
        private Task ExecuteDeleteLineCommand()
        {
            return Task.CompletedTask;
        }

        //
        // EDIT-RELATED: PROCEED DELETING A LINE
        //
        public IMvxAsyncCommand DeleteLineSlidingAlertProceedCommand =>
            mDeleteLineSlidingAlertProceedCommand ?? (mDeleteLineSlidingAlertProceedCommand = new MvxAsyncCommand(async () => await ExecuteDeleteLineSlidingAlertProceedCommandd()));

        /// <summary>
        /// Only reports the deletion to analytics with the usual week and job parameters.
        /// </summary>
        private Task ExecuteDeleteLineSlidingAlertProceedCommandd()
        {
            SendAnalytics(AnalyticsEvents.event_delete_timesheet_hours, new Dictionary<string, object>()
            {
                { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
            });

            return Task.CompletedTask;
        }
        

        //
        // EDIT-RELATED: CANCEL DELETING A LINE
        //
        public IMvxAsyncCommand DeleteLineSlidingAlertCancelCommand =>
            mDeleteLineSlidingAlertCancelCommand ?? (mDeleteLineSlidingAlertCancelCommand = new MvxAsyncCommand(async () => await ExecuteDeleteLineSlidingAlertCancelCommand()));

        private Task ExecuteDeleteLineSlidingAlertCancelCommand()
        {
            return Task.CompletedTask;
        }

        //
        // EDIT-RELATED: CLOSE DELETE A LINE
        //
        public IMvxAsyncCommand DeleteLineSlidingAlertCloseCommand =>
            mDeleteLineSlidingAlertCloseCommand ?? (mDeleteLineSlidingAlertCloseCommand = new MvxAsyncCommand(async () => await ExecuteDeleteLineSlidingAlertCloseCommand()));

        private Task ExecuteDeleteLineSlidingAlertCloseCommand()
        {
            return Task.CompletedTask;
        }

        //
        // EDIT-RELATED: READY EDITING A LINE
        //
        public IMvxAsyncCommand ReadyLineCommand =>
            mReadyLineCommand ?? (mReadyLineCommand = new MvxAsyncCommand(async () => await ExecuteReadyLineCommand()));
        
        /// <summary>
        /// Only reports the finished line edit to analytics; the edit itself reaches this view
        /// model through UpdateInput.
        /// </summary>
        private Task ExecuteReadyLineCommand()
        {
            SendAnalytics(AnalyticsEvents.event_log_timesheet_hours, new Dictionary<string, object>()
            {
                { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
            });

            return Task.CompletedTask;
        }

        //
        // SUBMIT TIMESHEETS COMMAND HANDLING
        //
        public IMvxAsyncCommand SubmitTimesheets => 
            mSubmitTimesheetsCommand ?? (mSubmitTimesheetsCommand = new MvxAsyncCommand(async () => await ExecuteSubmitTimesheets()));

        /// <summary>
        /// Sends the analytics event when submit is tapped, before the user confirms, then opens
        /// the confirmation with warnings enabled.
        /// </summary>
        private Task ExecuteSubmitTimesheets()
        {
            SendAnalytics(AnalyticsEvents.event_send_timesheet_hours, new Dictionary<string, object>()
            {
                { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
            });

            ConfirmTimesheetSubmission(true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the submit confirmation. showWarnings is true on the first round and false after
        /// the service answered with a warning, in which case warningMessage replaces the default
        /// text. Example: tap submit, confirm, the service returns HasWarning, the box shows
        /// result.ErrorMessage, and confirming again sends with showWarnings false.
        /// </summary>
        private void ConfirmTimesheetSubmission(bool showWarnings, string warningMessage = null)
        {
            // The cancel and dismiss handlers get the inverse flag, so they can tell the warning
            // round from the first confirmation; both complete without action.
            MessageOption negativeOption = new MessageOption(ConfirmSubmitNegativeOptionText, async () => await CancelSubmitTimesheet(!showWarnings));
            // The current round's flag is passed on to the service call.
            MessageOption positiveOption = new MessageOption(ConfirmSubmitPositiveOptionText, async () => await DoSubmitTimesheet(showWarnings));

            // Falls back to the default confirmation text when no warning message is given.
            AppInteraction.ShowActionBox(ConfirmSubmitTitleMessage, warningMessage ?? ConfirmSubmitMessage, positiveOption, negativeOption, async () => await CloseSubmitTimesheet(!showWarnings));            
        }        

        /// <summary>
        /// Submits the week; the callbacks get !showWarnings so they know whether this was the
        /// round after a warning.
        /// </summary>
        private async Task DoSubmitTimesheet(bool showWarnings)
        {
            IsLoaderVisible = true;
            // showWarnings is passed through unchanged; the service's reply decides between
            // HandleSendSuccess and HandleSendFailure.
            await TimesheetService.SendTimesheetWeek(
                mTimesheetMetadata, 
                IsFromTimesheetsOverview,
                showWarnings,
                (TimesheetUpdateResult result) => HandleSendSuccess(result, !showWarnings),
                (ServiceStatus status) => HandleSendFailure(status, !showWarnings));
        }

        private Task CancelSubmitTimesheet(bool isWarningSlidingAlert)
        {
            return Task.CompletedTask;
        }
        
        private Task CloseSubmitTimesheet(bool isWarningSlidingAlert)
        {
            return Task.CompletedTask;
        }

        //
        // SUBMIT RESULT HANDLING
        //
        private Task HandleSendSuccess(TimesheetUpdateResult result, bool isWarningSlidingAlert)
        {
            // Warning is checked before error, so a result with both flags shows the warning
            // confirmation again rather than the error message.
            IsLoaderVisible = false;
            if (result.HasWarning)
            {
                HasUnsavedChanges = true;
                // The sheet stays dirty and a second confirmation opens with the service's
                // message; confirming it submits again with showWarnings false.
                ConfirmTimesheetSubmission(false, result.ErrorMessage);
            }
            else if (result.HasError)
            {
                // An error ends the flow: the sheet stays dirty, the message is shown and the
                // screen remains open.
                HasUnsavedChanges = true;
                AppInteraction.ShowMessage(string.Empty, result.ErrorMessage);
            }
            else
            {
                SendAnalytics(AnalyticsEvents.event_submit_timesheet_hours_success, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_week_number, TimesheetMetaData?.Week.ToString() ?? string.Empty },
                    { AnalyticsEvents.parameter_job_name, TimesheetMetaData?.Placements?.FirstOrDefault()?.FunctionName ?? string.Empty }
                });

                // Stored before CloseView, which publishes this result to the overview.
                StoreSuccesfullySavedUserEdits(result);

                HasUnsavedChanges = false;
                IsUpdatedAndSavedOrSubmitted = true;
                AppInteraction.PopTextShort(SubmittingReadyMessage, false);
                // Closing here also publishes the stored edits with the overview's data-changed
                // flag set.
                CloseView();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A result with no UpdatedWeek means all hours were cleared. Example: UpdatedWeek null
        /// gives AllHoursCleared true and a removal message later; a non-null week gives false and
        /// an update message; a null result gives false and null, so nothing is published.
        /// </summary>
        private void StoreSuccesfullySavedUserEdits(TimesheetUpdateResult storeResult)
        {
            savedUserEdits.AllHoursCleared = storeResult != null && storeResult.UpdatedWeek == null;
            savedUserEdits.UpdatedWeek = storeResult?.UpdatedWeek;
        }

        /// <summary>
        /// Like HandleSaveFailure: loader hidden, sheet kept dirty, error display left to the base
        /// class.
        /// </summary>
        private async Task HandleSendFailure(ServiceStatus status, bool isWarningSlidingAlert)
        {            
            IsLoaderVisible = false;
            HasUnsavedChanges = true;
            await HandleErrorServiceResponse(status);
        }

        //
        // VIEWMODEL SPECIFIC OPERATIONS
        // 
        public void UpdateInput(List<Placement> input)
        {
            // A null list or one with fewer placements than the current list is ignored entirely,
            // leaving Placements and the dirty flag unchanged.
            if (input == null || input.Count < Placements.Count)
            {
                // Should never happen, unless the screen being presented gets non-viable input...
                // let's just not act on it ;-)
            }
            else
            {
                UpdateSubmissionPossibility();
                HasUnsavedChanges = true;
                // Assigning through the setter recomputes CanSubmitTimesheets for the new list.
                Placements = input;
            }
        }

        /// <summary>
        /// Submitting is possible when at least one placement is not final and has lines. Example:
        /// one final placement with lines plus one open placement with lines gives true; all final,
        /// or an empty list, gives false.
        /// </summary>
        private void UpdateSubmissionPossibility()
        {
            // With no placements the previous CanSubmitTimesheets value is kept.
            if (Placements == null)
            {
                // do nothing.
            }
            else
            {                                
                bool hasHours = false;
                foreach (var p in Placements) 
                {                    
                    // Stops at the first placement that still has something to submit.
                    if (!p.IsFinal() && p.HasLines())
                    {
                        hasHours = true;
                        break;
                    }                                   
                }
                CanSubmitTimesheets = hasHours; 
            }            
        }

        /// <summary>
        /// Raised by Initialize and ReloadFromBundle once week and placements are set.
        /// </summary>
        public event EventHandler PlacementInfoReadyForEditting;
        /// <summary>
        /// Raised on every HasUnsavedChanges assignment.
        /// </summary>
        public event EventHandler OnSaveableStateChanged;
    }
}
