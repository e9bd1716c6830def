/*
 * Drives the detail screen for one job: the navigation parameter stored in Prepare is used on each
 * appearance to load the job through IGoService, and assigning GoJob derives the status text,
 * button visibility, map marker and cluster picker list. Applying runs from SubscribeCommand
 * through either the onboarding request screen or a confirmation dialog, then into ApplyToJobAsync
 * or ApplyToJobsOfClusterAsync, whose result callbacks show toasts and may close the screen.
 * Onboarding and application outcomes are passed to other screens as JSON true values stored under
 * string keys in ITemporaryDataService. Onboarding flags, the job and the cluster entries are
 * saved to the bundle and restored, with the flags restored before the job so derived button state
 * uses them.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Definitions.Atoms.LocationMaps;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Go.GoRequestOnboarding;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Inbox;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Inbox.Common.InboxService;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Vacancies;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Timer = System.Timers.Timer;

namespace MeltaVo.Core.Code.Go.GoDetail
{
    /// <summary>
    /// View model for the job detail screen. It receives a GoDetailNavigationParameter through
    /// Prepare, and Initialize and ViewAppeared both read that stored parameter.
    /// </summary>
    public class GoDetailViewModel : BaseViewModel, IMvxViewModel<GoDetailNavigationParameter>
    {
        #region services

        /// <summary>
        /// The dialog service
        /// </summary>
        private readonly IDialogService _dialogService;

        private readonly IMvxJsonConverter _jsonConverter;
        /// <summary>
        /// Loads a job and submits applications. Results come back through the success and failure
        /// callbacks passed into each call rather than through return values.
        /// </summary>
        private readonly IGoService _goService;
        /// <summary>
        /// Turns a failed ServiceStatus into user-facing error handling; every failure callback
        /// below invokes it on the main thread.
        /// </summary>
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxMainThreadAsyncDispatcher _mainThreadAsyncDispatcher;
        /// <summary>
        /// Used in Initialize to mark the inbox message that opened this screen as read.
        /// </summary>
        private readonly IInboxService _inboxMessageService;
        /// <summary>
        /// Supplies the cached onboarding navigation type and the command that continues
        /// onboarding.
        /// </summary>
        private readonly IOnboardingService _onboardingService;
        /// <summary>
        /// Key-value store shared with other screens: this class reads and writes
        /// "SuccessfullyRequestedOnboarding" and writes "StorageKeyAppliedToJob", each holding a
        /// JSON-serialized true.
        /// </summary>
        private readonly ITemporaryDataService _temporaryDataService;

        #endregion

        #region fields

        /// <summary>
        /// Repeating one-second timer that refreshes StatusTitleText while a JobOverview job is
        /// shown. It is replaced whenever GoJob is set to such a job and is stopped in ViewDestroy
        /// when the view finishes.
        /// </summary>
        private Timer? _timer;
        /// <summary>
        /// Set when the onboarding flag is found on appearing. While IsOnboardingRequested is still
        /// true, the back command writes the flag again, so the screen returned to also sees the
        /// request.
        /// </summary>
        private bool _justRequestedOnboarding;

        /// <summary>
        /// Texts for the apply confirmation dialog. UpdateClusterInformation fills them according
        /// to whether the job is a cluster and which kind, so they stay null until a job has been
        /// set.
        /// </summary>
        private string? _dialogApplyTitleText;
        private string? _dialogApplyDescriptionText;
        private string? _dialogApplyConfirmText;
        private string? _dialogApplyCancelText;

        /// <summary>
        /// Set by Prepare or restored from the bundle. While it is null, ViewAppeared loads nothing
        /// and Initialize marks no message as read.
        /// </summary>
        private GoDetailNavigationParameter? _navigationParameter;

        #endregion

        #region properties

        public static string AnalyticsComponentName => ScreenAnalytics.GoJobDetail;

        #region labels

        private string? _screenTitle;
        private string? _statusTitleText;
        /// <summary>
        /// Both action buttons start hidden until the loaded job and onboarding flags decide
        /// otherwise.
        /// </summary>
        private bool _isCallDeskButtonHidden = true;
        private bool _isApplyButtonHidden = true;

        /// <summary>
        /// This class only ever clears this flag, and only for approved MyJobs jobs with non-empty
        /// practical information.
        /// </summary>
        private bool _isPracticalInformationHidden = true;

        /// <summary>
        /// Onboarding flags taken from the job result. IsOnboardingRequested or
        /// IsOnboardingInProgress hides the apply button for every job type other than MyJobs.
        /// </summary>
        private bool _isOnboardingNeeded;
        private bool _isOnboardingRequested;
        private bool _isOnboardingInProgress;

        private GoJob? _goJob;
        private LocationMarker? _locationMarkerJob;

        /// <summary>
        /// Task wrappers bound by the views. LoaderTaskGoJob holds the initial job load and is
        /// later replaced by the apply dialog flow.
        /// </summary>
        private MvxNotifyTask? _loaderTaskGoJob;
        private MvxNotifyTask? _loaderTaskContinueOnboarding;

        private bool _isClusterJob;
        private bool _isMandatoryClusterJob;
        private string? _clusterCountTitle;
        private string? _clusterTypeTitle;

        private Color _clusterCountColor;
        private Color _clusterCountTextColor;
        private Color _clusterTypeColor;
        private Color _clusterTypeTextColor;
        private string? _clusterInfoBody;
        private string? _clusterInfoTitle;
        private string? _mandatoryListItemText;
        /// <summary>
        /// Mixed list for the cluster picker: each GoClusterWeek header is followed by its
        /// GoClusterDay entries, and selections and error texts live on the GoClusterJob items
        /// inside each day.
        /// </summary>
        public MvxObservableCollection<object?> ClusterJobs { get; } = new();


        /// <summary>
        /// Text properties like this one are resolved through TextService on every read, so no
        /// formatted text is cached.
        /// </summary>
        private string _goJobNotAvailableText => TextService.Format(Core.Messages.Messages.go_detail_notavailable_label, TextType.Label);

        private string _dialogApplyTitleUrgentText => TextService.Format(Core.Messages.Messages.go_detail_dialogapply_urgent_title, TextType.Title);
        private string _dialogApplyDescriptionUrgentText => TextService.Format(Core.Messages.Messages.go_detail_dialogapply_urgent_body, TextType.Body);
        private string _dialogApplyConfirmUrgentText => TextService.Format(Core.Messages.Messages.go_detail_dialogapply_urgent_button_positive_action, TextType.Action);
        private string _dialogApplyCancelUrgentText => TextService.Format(Core.Messages.Messages.go_detail_dialogapply_urgent_button_negative_action, TextType.Action);


        /// <summary>
        /// Toast texts for the outcomes of a single-job application. The job-overlap text and the
        /// already-fulfilled text are also reused for cluster results.
        /// </summary>
        private string _successApiResponseAlreadyFullFilledText => TextService.Format(Core.Messages.Messages.gojob_joboverview_accepted_alreadyfullfilled_label, TextType.Label);
        private string _successApiResponseInvalidText => TextService.Format(Core.Messages.Messages.gojob_joboverview_accepted_invalid_label, TextType.Label);
        private string _successApiResponseJobOverlapText => TextService.Format(Core.Messages.Messages.gojob_joboverview_accepted_jobhasoverlap_label, TextType.Label);
        private string _successApiResponseSuccessText => TextService.Format(Core.Messages.Messages.gojob_joboverview_accepted_success_label, TextType.Label);
        private string _successApiResponseErrorText => TextService.Format(Core.Messages.Messages.gojob_joboverview_accepted_error_label, TextType.Label);

        public string JobDescriptionTitle => TextService.Format(Core.Messages.Messages.go_detail_jobdescription_title, TextType.Title);
        public string LocationTitle => TextService.Format(Core.Messages.Messages.go_detail_location_title, TextType.Title);
        public string CallHelpDeskButtonText => TextService.Format(Core.Messages.Messages.go_detail_callhelpdesk_button_action, TextType.Action);
        public string SubscribeButtonText => TextService.Format(Core.Messages.Messages.go_detail_subscribe_button_action, TextType.Action);

        public string PracticalInformationTitle => TextService.Format(Core.Messages.Messages.go_detail_practicalinformation_title, TextType.Title);


        public string PendingOnboardingNotStartedText => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_pendingOnboardingRequest_body, TextType.Body);

        public string PendingOnboardingOngoingext => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_pendingOnboarding_body, TextType.Body);

        public string PendingOnboardingOngoingButtonText => TextService.Format(Core.Messages.Messages.go_application_bottomSheet_continueOnboarding_action, TextType.Action);


        #endregion

        #region resources

        /// <summary>
        /// Image resource names that the views resolve; several properties share the same name.
        /// </summary>
        public string ImageResourceCalendar => "basic_calendar";

        public string ImageResourceTime => "basic_clock";

        public string ImageResourceLocation => "basic_marker";

        public string ImageResourceExportToCalendar => "basic_add";

        public string ImageResourcePendingStartedOnboarding => "basic_info";

        public string ImageResourceMandatoryListItem => "basic_info";

        public string PendingOnboardingNotStartedImageResource => "bottom_sheet_go_logo";


        #endregion

        #region colors

        public Color TitleColor => ColorSets.BrandColor;
        public Color ClusterTitleColor => ColorSets.BrandColor;
        public Color ExportToCalendarColor => ColorSets.BrandColor;
        public Color PendingOnboardingListItemImageColor => ColorSets.BrandColor;
        public Color PendingOnboardingListItemTextColor => ColorSets.BodyText;


        /// <summary>
        /// Each OpcoOverrideColor is built from three color values, and the choice among them is
        /// made inside OpcoOverrideColor.
        /// </summary>
        public Color JobSpecificationsTextColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey40);
        public Color JobSpecificationsImageTintColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.UIGrey50, PrinoraColors.Grey40);

        public Color BrandTextColor => new OpcoOverrideColor(SolneriaColors.UISecondaryTint60, RalrenorColors.BrandPrimary1, PrinoraColors.Grey40);

        public Color NavigationTextColor => new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
        public Color DividerColor => new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey30, PrinoraColors.BrandPrimary1);


        public Color HeaderColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIGrey10, PrinoraColors.BrandPrimary1);
        public Color HeaderEndBackgroundColor => new OpcoOverrideColor(SolneriaColors.BrandTertiary, RalrenorColors.UIWhite, Color.Empty);

        #endregion

        #region commands
        /// <summary>
        /// Each read creates a new command instance wrapping the handler, so a binding that
        /// re-reads the property gets a different object.
        /// </summary>
        public IMvxAsyncCommand CallHelpDeskCommand => new MvxAsyncCommand(ExecuteCallHelpDeskCommand);
        public IMvxAsyncCommand SubscribeCommand => new MvxAsyncCommand(ExecuteSubscribeCommandAsync);
        public IMvxAsyncCommand PendingOnboardingCommand => new MvxAsyncCommand(PendingOnboardingCommandAsync);
        #endregion

        #region boolean properties

        /// <summary>
        /// Holds either the generic detail title or the job's cluster type title, as chosen by
        /// UpdateClusterInformation.
        /// </summary>
        public string? ScreenTitle
        {
            get => _screenTitle;
            set => SetProperty(ref _screenTitle, value, nameof(ScreenTitle));
        }




        public bool ButtonIsAlternative => false;

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged, unlike the
        /// SetProperty-based properties. As a result each timer tick makes bindings re-read the
        /// status text.
        /// </summary>
        public string? StatusTitleText
        {
            get => _statusTitleText;
            set
            {
                _statusTitleText = value;
                RaisePropertyChanged(() => StatusTitleText);
            }
        }
        public bool IsCallDeskButtonHidden
        {
            get => _isCallDeskButtonHidden;
            set
            {
                _isCallDeskButtonHidden = value;
                RaisePropertyChanged(() => IsCallDeskButtonHidden);
            }
        }
        public bool IsApplyButtonHidden
        {
            get => _isApplyButtonHidden;
            set
            {
                _isApplyButtonHidden = value;
                RaisePropertyChanged(() => IsApplyButtonHidden);
            }
        }


        public bool IsOnboardingNeeded
        {
            get => _isOnboardingNeeded;
            set
            {
                _isOnboardingNeeded = value;
                RaisePropertyChanged(() => IsOnboardingNeeded);
            }
        }

        public bool IsOnboardingRequested
        {
            get => _isOnboardingRequested;
            set
            {
                _isOnboardingRequested = value;
                RaisePropertyChanged(() => IsOnboardingRequested);
            }
        }

        public bool IsOnboardingInProgress
        {
            get => _isOnboardingInProgress;
            set
            {
                _isOnboardingInProgress = value;
                RaisePropertyChanged(() => IsOnboardingInProgress);
            }
        }
        public bool IsPracticalInformationHidden
        {
            get => _isPracticalInformationHidden;
            set
            {
                _isPracticalInformationHidden = value;
                RaisePropertyChanged(() => IsPracticalInformationHidden);
            }
        }
        /// <summary>
        /// Setting the job drives the rest of the screen state: the setter notifies and then runs
        /// SetValuesBasedOnJobInformation. Assigning null only notifies and leaves previously
        /// derived values in place.
        /// </summary>
        public GoJob? GoJob
        {
            get => _goJob;
            set
            {
                _goJob = value;
                RaisePropertyChanged(() => GoJob);
                SetValuesBasedOnJobInformation();
            }
        }
        #region maps
        /// <summary>
        /// Built from the job's geo location. It stays unchanged when a job has no location.
        /// </summary>
        public LocationMarker? LocationMarkerJob
        {
            get => _locationMarkerJob;
            set
            {
                _locationMarkerJob = value;
                RaisePropertyChanged(() => LocationMarkerJob);
            }
        }
        #endregion
        #region async task
        /// <summary>
        /// Replaced by both the load in ViewAppeared and the apply flow in
        /// ExecuteSubscribeCommandAsync.
        /// </summary>
        public MvxNotifyTask? LoaderTaskGoJob
        {
            get => _loaderTaskGoJob;
            set => SetProperty(ref _loaderTaskGoJob, value, nameof(LoaderTaskGoJob));
        }

        public MvxNotifyTask? LoaderTaskContinueOnboarding
        {
            get => _loaderTaskContinueOnboarding;
            set => SetProperty(ref _loaderTaskContinueOnboarding, value, nameof(LoaderTaskContinueOnboarding));
        }
        #endregion

        #region JobCluster
        /// <summary>
        /// The cluster properties in this region are copied from the job by
        /// UpdateClusterInformation and only describe the screen while IsClusterJob is true.
        /// </summary>
        public bool IsClusterJob
        {
            get => _isClusterJob;
            set => SetProperty(ref _isClusterJob, value, nameof(IsClusterJob));
        }
        public bool IsMandatoryClusterJob
        {
            get => _isMandatoryClusterJob;
            set => SetProperty(ref _isMandatoryClusterJob, value, nameof(IsMandatoryClusterJob));
        }
        public string? ClusterCountTitle
        {
            get => _clusterCountTitle;
            set => SetProperty(ref _clusterCountTitle, value, nameof(ClusterCountTitle));
        }
        public string? ClusterTypeTitle
        {
            get => _clusterTypeTitle;
            set => SetProperty(ref _clusterTypeTitle, value, nameof(ClusterTypeTitle));
        }
        public Color ClusterCountColor
        {
            get => _clusterCountColor;
            set => SetProperty(ref _clusterCountColor, value, nameof(ClusterCountColor));
        }
        public Color ClusterCountTextColor
        {
            get => _clusterCountTextColor;
            set => SetProperty(ref _clusterCountTextColor, value, nameof(ClusterCountTextColor));
        }
        public Color ClusterTypeColor
        {
            get => _clusterTypeColor;
            set => SetProperty(ref _clusterTypeColor, value, nameof(ClusterTypeColor));
        }
        public Color ClusterTypeTextColor
        {
            get => _clusterTypeTextColor;
            set => SetProperty(ref _clusterTypeTextColor, value, nameof(ClusterTypeTextColor));
        }
        public string? ClusterInfoBody
        {
            get => _clusterInfoBody;
            set => SetProperty(ref _clusterInfoBody, value, nameof(ClusterInfoBody));
        }
        public string? ClusterInfoTitle
        {
            get => _clusterInfoTitle;
            set => SetProperty(ref _clusterInfoTitle, value, nameof(ClusterInfoTitle));
        }
        public string? MandatoryListItemText
        {
            get => _mandatoryListItemText;
            set => SetProperty(ref _mandatoryListItemText, value, nameof(MandatoryListItemText));
        }
        #endregion
        #endregion

        #endregion
        #region constructors
        public GoDetailViewModel(IDialogService dialogService,
                                 IMvxJsonConverter jsonConverter,
                                 IGoService goService,
                                 IServiceErrorHandlingService serviceErrorHandlingService,
                                 IMvxMainThreadAsyncDispatcher mainThreadAsyncDispatcher,
                                 IInboxService inboxMessageService,
                                 IOnboardingService onboardingService,
                                 ITemporaryDataService temporaryDataService
                                 )
        {
            _dialogService = dialogService;
            _jsonConverter = jsonConverter;
            _goService = goService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _mainThreadAsyncDispatcher = mainThreadAsyncDispatcher;
            _inboxMessageService = inboxMessageService;
            _onboardingService = onboardingService;
            _temporaryDataService = temporaryDataService;
        }
        #endregion
        #region life cycle
        /// <summary>
        /// Only stores the parameter. Loading waits until ViewAppeared, and reading the message
        /// happens in Initialize.
        /// </summary>
        public void Prepare(GoDetailNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        public override async Task Initialize()
        {
            // The message is marked as read only when no job is present yet, for example not after
            // a bundle restore, and only when MessageId is not empty.
            if (GoJob == null && _navigationParameter != null)
            {
                if (!string.IsNullOrEmpty(_navigationParameter.MessageId))
                {
                    await _inboxMessageService.MarkInboxMessageAsReadAsync(_navigationParameter.MessageId!, InboxMessageGroupType.General);
                }
            }

            await base.Initialize();
        }

        /// <summary>
        /// async void because the lifecycle override returns void, so callers cannot await the
        /// onboarding check or observe its exceptions.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            // Picks up the flag stored under SuccessfullyRequestedOnboarding by ExecuteBackCommand
            // or by any other code that shares that key.
            await CheckIfOnboardingIsJustRequested();
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // The job is reloaded on every appearance, so the onboarding flags are refreshed from
            // the latest result each time the screen comes back.
            if (_navigationParameter != null)
            {
                // The result arrives through OnGetGoJobSuccess or OnGetGoJobFailureAsync rather
                // than through the task's value. The parameter is read inside the lambda when the
                // task runs.
                LoaderTaskGoJob = MvxNotifyTask.Create(() => _goService.GetJobAsync(_navigationParameter!.RequestNumber!,
                                                                                    _navigationParameter!.GoJobType!,
                                                                                    OnGetGoJobSuccess,
                                                                                    OnGetGoJobFailureAsync));
                await LoaderTaskGoJob.Task;
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Only a finishing view releases its tasks and detaches the timer; a view destroyed
            // without finishing keeps them.
            if (viewFinishing)
            {
                InitializeTask = null;
                LoaderTaskGoJob = null;
                LoaderTaskContinueOnboarding = null;

                if (_timer != null)
                {
                    _timer.Stop();
                    // Detaching the handler means the stopped timer no longer holds a reference
                    // back to this view model.
                    _timer.Elapsed -= OnTimerElapsed;
                }
            }
        }
        #endregion

        #region analytics
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        #endregion
        #region View Model methods

        protected override async Task ExecuteBackCommand()
        {
            // The flag is forwarded only when the request was detected during this visit and is
            // still reflected in the state. It is stored as JSON true so readers can deserialize
            // it as a bool.
            if (_justRequestedOnboarding && IsOnboardingRequested)
            {
                await _temporaryDataService.StoreSelection("SuccessfullyRequestedOnboarding", JsonConverter.SerializeObject(true));
            }

            await base.ExecuteBackCommand();
        }

        #endregion

        #region handle viewmodel state
        /// <summary>
        /// Saves the navigation parameter, onboarding flags, apply button state, job and a list
        /// copy of the cluster entries, so a recreated view model starts from the same state.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
            SaveStateToBundle(bundle, nameof(_justRequestedOnboarding), _justRequestedOnboarding);
            SaveStateToBundle(bundle, nameof(IsOnboardingNeeded), IsOnboardingNeeded);
            SaveStateToBundle(bundle, nameof(IsOnboardingRequested), IsOnboardingRequested);
            SaveStateToBundle(bundle, nameof(IsOnboardingInProgress), IsOnboardingInProgress);
            SaveStateToBundle(bundle, nameof(IsApplyButtonHidden), IsApplyButtonHidden);
            SaveStateToBundle(bundle, nameof(ClusterJobs), ClusterJobs?.ToList());
            SaveStateToBundle(bundle, nameof(GoJob), GoJob);
        }

        /// <summary>
        /// Order matters here: the onboarding flags are restored before GoJob. The GoJob setter
        /// runs SetValuesBasedOnJobInformation, which reads those flags to decide
        /// IsApplyButtonHidden and also rebuilds ClusterJobs for cluster jobs.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);
            _justRequestedOnboarding = ReloadFromBundle(state, nameof(_justRequestedOnboarding), _justRequestedOnboarding);
            IsOnboardingNeeded = ReloadFromBundle(state, nameof(IsOnboardingNeeded), IsOnboardingNeeded);
            IsOnboardingRequested = ReloadFromBundle(state, nameof(IsOnboardingRequested), IsOnboardingRequested);
            IsOnboardingInProgress = ReloadFromBundle(state, nameof(IsOnboardingInProgress), IsOnboardingInProgress);
            IsApplyButtonHidden = ReloadFromBundle(state, nameof(IsApplyButtonHidden), IsApplyButtonHidden);
            GoJob = ReloadFromBundle(state, nameof(GoJob), GoJob);

            var allJobs = new MvxObservableCollection<object?>();
            ReloadFromBundle<object>(state, nameof(ClusterJobs), allJobs);
            // Applied after GoJob, so any entries in allJobs replace the list that the GoJob
            // setter just built.
            ReloadClusterJobs(allJobs);
        }


        /// <summary>
        /// An empty list leaves ClusterJobs as it is. A list whose first item is a JObject is
        /// converted entry by entry into typed cluster objects, and any other list is copied in
        /// unchanged.
        /// </summary>
        private void ReloadClusterJobs(MvxObservableCollection<object?> jObjects)
        {
            if (jObjects?.Count == 0)
            {
            }
            else if (jObjects.FirstOrDefault() is JObject)
            {
                try
                {
                    var newClusterJobs = new List<object?>();

                    // The explicit JObject loop type casts each element. A non-JObject element
                    // later in the list throws an InvalidCastException, which the catch below
                    // logs.
                    foreach (JObject jObject in jObjects)
                    {
                        // A "Suffix" property marks a week header and everything else is read as a
                        // day. For example, three objects where only the first has Suffix become
                        // one GoClusterWeek followed by two GoClusterDay entries.
                        if (jObject.Property("Suffix") != null)
                        {
                            newClusterJobs.Add(jObject.ToObject<GoClusterWeek>());
                        }
                        else
                        {
                            newClusterJobs.Add(jObject.ToObject<GoClusterDay>());
                        }
                    }

                    // The list is replaced only after every conversion succeeds, so a failure
                    // partway through keeps the previous entries.
                    ClusterJobs.ReplaceWith(newClusterJobs);
                }
                catch (Exception e)
                {
                    LogTrace.TaggedTrace(nameof(GoDetailViewModel), "Exeption thrown while converting JObjects to specific type", e);
                }
            }
            else
            {
                ClusterJobs.ReplaceWith(jObjects);
            }
        }

        #endregion
        #region methods
        /// <summary>
        /// Reads the cross-screen flag. When it deserializes to true, the screen switches to the
        /// requested state and recomputes the apply button. This method does not clear the flag.
        /// </summary>
        private async Task CheckIfOnboardingIsJustRequested()
        {
            var succesfullyRequestedOnboarding = await _temporaryDataService.LoadSelection<string>("SuccessfullyRequestedOnboarding");
            if (!string.IsNullOrEmpty(succesfullyRequestedOnboarding))
            {
                var didJustRequestOnboarding = JsonConverter.DeserializeObject<bool>(succesfullyRequestedOnboarding);
                if (didJustRequestOnboarding)
                {
                    _justRequestedOnboarding = true;
                    IsOnboardingRequested = true;
                    IsOnboardingInProgress = false;
                    // On the first appearance _goJob can still be null, in which case this does
                    // nothing. OnGetGoJobSuccess later recomputes the flags and the button from
                    // the server result.
                    await UpdateIsBottomBarHidden(_goJob);
                }
            }
        }

        /// <summary>
        /// Runs from the GoJob setter and returns at once for a null job, so every later step can
        /// assume a job exists.
        /// </summary>
        private void SetValuesBasedOnJobInformation()
        {
            if (_goJob == null)
            {
                return;
            }

            StatusTitleText = _goJob.StatusTitleText;
            // The returned task is always already complete, so calling it without await still
            // applies the button state immediately.
            UpdateIsBottomBarHidden(_goJob);

            switch (_goJob.GoJobType)
            {

                // Overview jobs get a live status text. Any previous timer is stopped and detached
                // before a new repeating 1000 ms timer starts, so repeated GoJob assignments leave
                // only one timer running. Elapsed runs on a thread-pool thread.
                case GoJobType.JobOverview:
                    IsCallDeskButtonHidden = true;
                    if (_timer != null)
                    {
                        _timer.Stop();
                        _timer.Elapsed -= OnTimerElapsed;
                    }
                    _timer = new Timer(1000);
                    _timer.Elapsed += OnTimerElapsed;
                    _timer.AutoReset = true;
                    _timer.Start();
                    break;
                // My-jobs entries offer the help-desk call. Practical information is shown only
                // when the job is approved and the text is not empty.
                case GoJobType.MyJobs:
                    {
                        if (_goJob.Status == GoJobRequestStatus.Approved)
                        {
                            IsPracticalInformationHidden = string.IsNullOrEmpty(_goJob.PracticalInformation);
                        }

                        IsCallDeskButtonHidden = false;
                        break;
                    }
            }

            // A job without a geo location keeps the marker from the previous job, if there was
            // one.
            var geoLocation = _goJob.GeoLocation;
            if (geoLocation != null)
            {
                LocationMarkerJob = new LocationMarker
                {
                    Title = _goJob.Location,
                    Latitude = geoLocation.Latitude,
                    Longitude = geoLocation.Longitude
                };
            }

            // Runs last and reads the job through the GoJob property, which returns the same field
            // that was checked above.
            UpdateClusterInformation();
        }

        /// <summary>
        /// Non-cluster jobs and every MyJobs job use the plain title and plain dialog texts.
        /// Cluster jobs take their pill texts, colors and title from the job and choose info and
        /// dialog texts by cluster kind. A cluster kind other than MultipleJobs or LongJobs keeps
        /// the earlier info and dialog texts.
        /// </summary>
        private void UpdateClusterInformation()
        {
            // GoJob is not null here, because SetValuesBasedOnJobInformation has already returned
            // early for a null job.
            if (!GoJob.IsClusterJob || GoJob.GoJobType == GoJobType.MyJobs)
            {
                ScreenTitle = TextService.Format(Core.Messages.Messages.go_detail_title, TextType.Title);

                IsClusterJob = false;
                _dialogApplyTitleText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_title, TextType.Title);
                _dialogApplyDescriptionText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_body, TextType.Body);
                _dialogApplyConfirmText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_positive_action, TextType.Action);
                _dialogApplyCancelText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_negative_action, TextType.Action);
            }
            else
            {
                ClusterTypeTitle = GoJob.PillClusterTypeTitle;
                ClusterTypeTextColor = GoJob.PillClusterTypeTextColor;
                ClusterTypeColor = GoJob.PillClusterTypeColor;
                ClusterCountTitle = GoJob.PillClusterCountTitle;
                ClusterCountColor = GoJob.PillClusterCountColor;
                ClusterCountTextColor = GoJob.PillClusterCountTextColor;
                IsClusterJob = true;
                ScreenTitle = GoJob.PillClusterTypeTitle;

                switch (GoJob.TypeJobCluster)
                {
                    // Optional cluster: the body text is formatted with the job's brand, and the
                    // user must pick at least one job before the dialog opens.
                    case GoJobTypeCluster.MultipleJobs:
                        ClusterInfoTitle = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_optional_title, TextType.Title);
                        ClusterInfoBody = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_optional_body, TextType.Body, GoJob.Brand);
                        IsMandatoryClusterJob = false;
                        _dialogApplyTitleText = TextService.Format(Core.Messages.Messages.go_application_dialog_confirmClusterApplication_title, TextType.Title);
                        _dialogApplyDescriptionText = TextService.Format(Core.Messages.Messages.go_application_dialog_confirmOptionalClusterApplication_body, TextType.Body);
                        _dialogApplyConfirmText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_positive_action, TextType.Action);
                        _dialogApplyCancelText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_negative_action, TextType.Action);
                        break;
                    // Mandatory cluster: it adds the mandatory notice text. The selection check in
                    // ExecuteSubscribeCommandAsync does not apply to this kind.
                    case GoJobTypeCluster.LongJobs:
                        ClusterInfoTitle = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_mandatory_title, TextType.Title);
                        ClusterInfoBody = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_mandatory_body, TextType.Body, GoJob.Brand);
                        MandatoryListItemText = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_mandatoryNotice_body, TextType.Body);
                        IsMandatoryClusterJob = true;
                        _dialogApplyTitleText = TextService.Format(Core.Messages.Messages.go_application_dialog_confirmClusterApplication_title, TextType.Title);
                        _dialogApplyDescriptionText = TextService.Format(Core.Messages.Messages.go_application_dialog_confirmMandatoryClusterApplication_body, TextType.Body);
                        _dialogApplyConfirmText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_positive_action, TextType.Action);
                        _dialogApplyCancelText = TextService.Format(Core.Messages.Messages.go_detail_dialogapply_button_negative_action, TextType.Action);
                        break;
                }
                // CreateClusters reads the current ClusterJobs before this call replaces it, which
                // lets selections carry over to the rebuilt list.
                ClusterJobs.ReplaceWith(CreateClusters(GoJob));
            }
        }

        /// <summary>
        /// Flattens weeks and their days into one list and carries selections over from the current
        /// ClusterJobs by request number, so reloading the same job keeps the user's ticks. It
        /// returns an empty list when the job has no cluster jobs or no weeks.
        /// </summary>
        private IEnumerable<object> CreateClusters(GoJob job)
        {
            if (job == null || job.ClusterJobCount == 0 || job.ClusterWeeks.Count == 0)
            {
                return Array.Empty<object>();
            }

            // Gathers the selected jobs from the list that is about to be replaced; week headers
            // and days without jobs are skipped.
            var selectedClusterJobs = new List<GoClusterJob>();
            foreach (var jobEntry in ClusterJobs)
            {
                if (jobEntry is not GoClusterDay day)
                {
                    continue;
                }

                if (day.ClusterJobs == null)
                {
                    continue;
                }

                foreach (var clusterJob in day.ClusterJobs)
                {
                    if (clusterJob.IsSelected)
                    {
                        selectedClusterJobs.Add(clusterJob);
                    }
                }
            }

            var allJobs = new List<object?>();

            foreach (var jobCluster in job.ClusterWeeks)
            {
                allJobs.Add(jobCluster);
                foreach (var jobEntry in jobCluster.ClusterDays)
                {
                    // The per-job lookup is skipped entirely when nothing was selected before.
                    if (selectedClusterJobs.Count > 0 && jobEntry.ClusterJobs != null)
                    {
                        foreach (var jobEntryClusterJob in jobEntry.ClusterJobs)
                        {
                            if (!jobEntryClusterJob.IsSelected)
                            {
                                // Matches by RequestNumber. For example, if job "A" was ticked
                                // before and arrives unticked in the new data, it is marked
                                // selected. This method never clears a selection.
                                var foundJob = selectedClusterJobs.Where(s => s.RequestNumber.Equals(jobEntryClusterJob.RequestNumber));
                                if (foundJob.Any())
                                {
                                    // This changes the job's own entry object, so the selection
                                    // also ends up stored in the new GoJob's ClusterWeeks.
                                    jobEntryClusterJob.IsSelected = true;
                                }
                            }
                        }
                    }

                    allJobs.Add(jobEntry);
                }
            }

            return allJobs;
        }

        /// <summary>
        /// Navigates to the tab bar, opening the overview tab for JobOverview jobs and the my-jobs
        /// tab for every other job type.
        /// </summary>
        private async Task NavigateBack(GoJobType goJobType)
        {
            var navigationParameter = new GoTabsNavigationParameter();
            if (goJobType == GoJobType.JobOverview)
            {
                navigationParameter.Type = typeof(GoJobOverviewSubViewModel);
            }
            else
            {
                navigationParameter.Type = typeof(GoMyJobsSubViewModel);
            }

            await NavigationService.CleanNavigate<GoTabBarSubViewModel, GoTabsNavigationParameter>(navigationParameter);
        }

        /// <summary>
        /// Re-reads the job's status text on each tick, and the StatusTitleText setter notifies
        /// even when the text is unchanged. The timer exists only after a non-null job has been
        /// set.
        /// </summary>
        private void OnTimerElapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            StatusTitleText = _goJob!.StatusTitleText;
        }

        /// <summary>
        /// Sends analytics first and then asks PhoneUtils to place the call; a false return from
        /// PhoneUtils shows the general error toast.
        /// </summary>
        private async Task ExecuteCallHelpDeskCommand()
        {
            SendAnalytics(AnalyticsEvents.event_go_tap_to_call_contact, AnalyticsExtensions.GetEcommmerceForGoJob(GoJob!));

            if (!PhoneUtils.MakePhoneCall(GoJob!.PhoneNumber, true, nameof(ExecuteCallHelpDeskCommand)))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteCallHelpDeskCommand));
            }
        }

        /// <summary>
        /// Three paths: a job that needs onboarding opens the request-onboarding screen with this
        /// job; a MultipleJobs cluster with nothing selected shows a neutral toast and stops; any
        /// other job opens the confirm dialog, and its callbacks perform the application.
        /// </summary>
        private async Task ExecuteSubscribeCommandAsync()
        {
            if (IsOnboardingNeeded)
            {
                await NavigationService.Navigate<GoRequestOnboardingViewModel, GoRequestOnboardingNavigationParameter>(new GoRequestOnboardingNavigationParameter { GoJob = _goJob! });
            }
            else
            {
                if (GoJob == null)
                {
                    return;
                }

                if (GoJob.TypeJobCluster == GoJobTypeCluster.MultipleJobs)
                {
                    var selectedList = GetSelectedClusterJobs();
                    // Only MultipleJobs requires a selection here, and at least one ticked job is
                    // needed. Single jobs and LongJobs clusters go straight to the dialog.
                    if (selectedList.Count < 1)
                    {
                        await AppToastService.ShowToast(
                            TextService.Format(Core.Messages.Messages.go_application_toast_neutral_makeSelection_label, TextType.Label),
                            AnalyticsComponentName,
                            ToastState.Neutral
                        );
                        return;
                    }
                }

                // The dialog runs inside LoaderTaskGoJob, so its busy state covers the time until
                // the dialog call completes.
                LoaderTaskGoJob = MvxNotifyTask.Create(async () =>
                {
                    SendAnalytics(AnalyticsEvents.event_add_to_cart, AnalyticsExtensions.GetEcommmerceForGoJob(GoJob, AnalyticsEvents.value_appl_type_go));
                    await _dialogService?.ShowDoubleButtonDialog(
                        new DialogSettings
                        {
                            TitleText = _dialogApplyTitleText!,
                            BodyText = _dialogApplyDescriptionText!,
                            PositiveButtonText = _dialogApplyConfirmText!,
                            NegativeButtonText = _dialogApplyCancelText!
                        },
                        OnApplyConfirmed,
                        OnApplyCancelled,
                        OnApplyClosed
                    );
                });
            }

            // In the onboarding branch this awaits whatever LoaderTaskGoJob last held, normally
            // the job load that has already finished.
            await LoaderTaskGoJob!.Task;
        }

        /// <summary>
        /// Fetches the onboarding continuation command inside a loader task and executes it only
        /// after the loader completes. A null command leads to the general error toast.
        /// </summary>
        private async Task PendingOnboardingCommandAsync()
        {
            // Declared outside the lambda so the value assigned inside the loader task can be read
            // after it completes.
            IMvxAsyncCommand? navigationCommand = null;

            LoaderTaskContinueOnboarding = MvxNotifyTask.Create(async () =>
            {
                var navigationType = await _onboardingService.GetNavigationTypeFromCache();
                // The cached type NotStarted or Preboarding selects the preboarding introduction
                // as the analytics link screen; any other type selects the online onboarding
                // overview.
                var isPreboarding = navigationType == OnboardingNavigationType.NotStarted || navigationType == OnboardingNavigationType.Preboarding;
                navigationCommand = await _onboardingService.GetOnboardingRequestAsync(MeltaVo.Core.Code.Common.AnalyticsEvents.event_tap_text_deeplink,
                    new Dictionary<string, object?> {
                            { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_link_title, IsOnboardingInProgress ? PendingOnboardingOngoingext : PendingOnboardingNotStartedText },
                            { MeltaVo.Core.Code.Common.AnalyticsEvents.parameter_link_screen, isPreboarding ? PreboardingIntroductionViewModel.AnalyticsComponentName : OnlineOnboardingOverviewViewModel.AnalyticsComponentName }
                    });
            });
            
            await LoaderTaskContinueOnboarding!.Task;
            
            if(navigationCommand != null)
            {
                await navigationCommand.ExecuteAsync();
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(PendingOnboardingCommandAsync));
            }
        }

        #region dialog confirmation

        /// <summary>
        /// Dispatches on the cluster kind: a single job uses ApplyToJobAsync, and both cluster
        /// kinds send the request numbers from GetSelectedClusterJobs. Any other kind sends
        /// nothing.
        /// </summary>
        private async Task OnApplyConfirmed(bool ignore)
        {
            SendAnalytics(AnalyticsEvents.event_begin_checkout, AnalyticsExtensions.GetEcommmerceForGoJob(GoJob!,AnalyticsEvents.value_appl_type_go));
            switch (GoJob!.TypeJobCluster)
            {
                case GoJobTypeCluster.NoClusterJob:
                    await _goService.ApplyToJobAsync(GoJob!, AppliedToJobSuccessAsync, AppliedToJobFailedAsync);
                    break;
                case GoJobTypeCluster.MultipleJobs:
                case GoJobTypeCluster.LongJobs:
                    await _goService.ApplyToJobsOfClusterAsync(GetSelectedClusterJobs(), AppliedToClusterJobsSuccessAsync, ApplyToJobsOfClusterFailedAsync);
                    break;
            }
        }
        /// <summary>
        /// Cancelling or closing the dialog only dismisses it, so the screen stays as it was.
        /// </summary>
        private Task OnApplyCancelled(bool ignore)
        {
            return Task.CompletedTask;
        }

        private Task OnApplyClosed()
        {
            return Task.CompletedTask;
        }
        #endregion

        #region job

        /// <summary>
        /// Runs on the main thread and maps the result to a toast text and state. Success sends
        /// purchase analytics, stores StorageKeyAppliedToJob, closes the screen and returns before
        /// the shared toast. Every other result shows a negative toast and keeps the screen open,
        /// and unknown values use the generic error text.
        /// </summary>
        private async Task AppliedToJobSuccessAsync(GoJobApplyResult result, GoJob? job)
        {
            await base.InvokeOnMainThreadAsync(async () =>
            {
                string resultText = string.Empty;
                ToastState toastState = ToastState.Positive;
                switch (result)
                {
                    case GoJobApplyResult.AlreadyFullFilled:
                        resultText = _successApiResponseAlreadyFullFilledText;
                        toastState = ToastState.Negative;
                        break;

                    case GoJobApplyResult.Invalid:
                        toastState = ToastState.Negative;
                        resultText = _successApiResponseInvalidText;
                        break;

                    case GoJobApplyResult.JobHasOverlap:
                        toastState = ToastState.Negative;
                        resultText = _successApiResponseJobOverlapText;
                        break;

                    case GoJobApplyResult.Success:
                        // The transaction id is derived from the job's request number, and a null
                        // job passes null.
                        var transactionId =  await AnalyticsUtils.GetTransactionId(job?.RequestNumber);
                        SendAnalytics(AnalyticsEvents.event_purchase, AnalyticsExtensions.GetEcommmerceForGoJob(job, AnalyticsEvents.value_appl_type_go, transactionId));
                        resultText = _successApiResponseSuccessText;
                        // This success toast is attributed to the my-jobs screen rather than this
                        // one.
                        await AppToastService.ShowToast(
                            resultText,
                            GoMyJobsSubViewModel.AnalyticsComponentName,
                            toastState);

                        await _temporaryDataService.StoreSelection("StorageKeyAppliedToJob", JsonConverter.SerializeObject(true));

                        await NavigationService.Close(this);
                        return;

                    case GoJobApplyResult.Error:
                        toastState = ToastState.Negative;
                        resultText = _successApiResponseErrorText;
                        break;

                    default:
                        toastState = ToastState.Negative;
                        resultText = _successApiResponseErrorText;
                        break;
                }

                await AppToastService.ShowToast(
                    resultText,
                    AnalyticsComponentName,
                    toastState);
            }, true);
        }

        /// <summary>
        /// Error handling is dispatched to the main thread, and a completed task is returned
        /// without waiting for it to finish.
        /// </summary>
        private Task AppliedToJobFailedAsync(ServiceStatus status, GoJob? goJob)
        {
            InvokeOnMainThread(() =>
            {
                _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_goService.ApplyToJobAsync));
            }, true);

            return Task.CompletedTask;
        }

        //Cluster
        private async Task AppliedToClusterJobsSuccessAsync(GoJobClusterApplyResult result)
        {
            // Handles a cluster application result. An Error result for a LongJobs cluster shows
            // one already-fulfilled toast, while for other clusters it marks errors per job.
            // Success mirrors the single-job success. NotAllMandatoryJobsProvided logs the counts,
            // shows the general error toast and closes the screen.
            switch (result.ResultType)
            {
                case GoJobClusterApplyResultType.Error:
                    if (GoJob!.TypeJobCluster == GoJobTypeCluster.LongJobs)
                    {
                        await AppToastService.ShowToast(_successApiResponseAlreadyFullFilledText, AnalyticsComponentName, ToastState.Negative);
                    }
                    else
                    {
                        string alreadyFullFilled = TextService.Format(Core.Messages.Messages.go_jobDetail_jobPicker_jobEntry_isTaken_label, TextType.Label);

                        // Works on a snapshot and then replaces the collection with the same
                        // items, so the collection raises a change and bound cells show the new
                        // ErrorText values.
                        var items = ClusterJobs.ToList();
                        foreach (var jobEntry in items)
                        {
                            if (jobEntry is GoClusterDay day)
                            {
                                foreach (var clusterJob in day.ClusterJobs)
                                {
                                    // Matched by ordinal request number equality. Jobs without an
                                    // error have their text cleared, so only the latest attempt's
                                    // errors remain; other error types leave the previous text.
                                    var error = result.JobErrors.FirstOrDefault(f => string.Equals(f.RequestNumber, clusterJob.RequestNumber));
                                    if (error == null)
                                    {
                                        clusterJob.ErrorText = string.Empty;
                                    }
                                    else switch (error.ErrorType)
                                        {
                                            case JobClusterErrorType.JobHasOverlap:
                                                clusterJob.ErrorText = _successApiResponseJobOverlapText;
                                                break;
                                            case JobClusterErrorType.AlreadyFullFilled:
                                                clusterJob.ErrorText = alreadyFullFilled;
                                                break;
                                        }
                                }
                            }
                        }

                        ClusterJobs.ReplaceWith(items);
                        await AppToastService.ShowToast(
                            TextService.Format(Core.Messages.Messages.go_application_toast_negative_takenAdjustSelection_label, TextType.Label),
                            AnalyticsComponentName,
                            ToastState.Negative);
                    }

                    break;
                case GoJobClusterApplyResultType.Success:
                    var transactionId = await AnalyticsUtils.GetTransactionId(GoJob?.RequestNumber);
                    SendAnalytics(AnalyticsEvents.event_purchase, AnalyticsExtensions.GetEcommmerceForGoJob(GoJob, AnalyticsEvents.value_appl_type_go, transactionId));
                    await AppToastService.ShowToast(
                        TextService.Format(Core.Messages.Messages.go_application_toast_positive_applicationSent_body, TextType.Body),
                        GoMyJobsSubViewModel.AnalyticsComponentName,
                        ToastState.Positive);

                    await _temporaryDataService.StoreSelection("StorageKeyAppliedToJob", JsonConverter.SerializeObject(true));

                    await NavigationService.Close(this);
                    break;
                case GoJobClusterApplyResultType.NotAllMandatoryJobsProvided:
                    // The counts come from the current ClusterJobs; for example, 3 ticked out of 5
                    // jobs logs "(3/5)".
                    LogTrace.TaggedTrace(nameof(GoDetailViewModel), $"Error during submission of a long job  not occur, all clusterjobs most me send instead of ({GetSelectedClusterJobs().Count}/{GetClusterJobCount()})");
                    await AppToastService.ShowToastForGeneralError(GoJobOverviewSubViewModel.AnalyticsComponentName, nameof(AppliedToClusterJobsSuccessAsync));
                    await NavigationService.Close(this);
                    break;
            }
        }


        /// <summary>
        /// Same pattern as the single-job failure: error handling runs on the main thread, and a
        /// completed task is returned without waiting for it.
        /// </summary>
        private Task ApplyToJobsOfClusterFailedAsync(ServiceStatus status)
        {
            InvokeOnMainThread(() =>
            {
                _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_goService.ApplyToJobsOfClusterAsync));
            }, true);

            return Task.CompletedTask;
        }
        #endregion
        #region get job
        /// <summary>
        /// A null job waits one second, navigates back to the matching tab and shows a
        /// not-available toast attributed to that tab. Otherwise the onboarding flags are set
        /// before GoJob is assigned, so the setter's button update sees the new flags.
        /// </summary>
        private async Task OnGetGoJobSuccess(GetJobResult result)
        {
            if (result.GoJob == null)
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                await NavigateBack(_navigationParameter!.GoJobType);
                await AppToastService.ShowToast(
                    _goJobNotAvailableText,
                    _navigationParameter!.GoJobType == GoJobType.JobOverview ? GoJobOverviewSubViewModel.AnalyticsComponentName : GoMyJobsSubViewModel.AnalyticsComponentName,
                    ToastState.Negative);
            }
            else
            {
                IsOnboardingNeeded = result.NeedsOnboarding;
                IsOnboardingRequested = result.OnboardingRequest == OnboardingRequestType.Requested;
                // Both InProgress and Started count as in progress, while only Requested counts as
                // requested.
                IsOnboardingInProgress = result.OnboardingRequest == OnboardingRequestType.InProgress || result.OnboardingRequest == OnboardingRequestType.Started;
                // Computes the button state with the fresh flags, and the GoJob setter below
                // computes it again with the same values.
                await UpdateIsBottomBarHidden(result?.GoJob);
                SendAnalytics(Vacancies.AnalyticsEvents.event_view_item, AnalyticsExtensions.GetEcommmerceForGoJob(result.GoJob));
            }

            // Assigned in both branches and assigned last. A null job only raises the change
            // notification.
            GoJob = result!.GoJob;
        }

        /// <summary>
        /// MyJobs jobs always hide the apply button. Other jobs hide it while onboarding is
        /// requested or in progress; for example, an overview job with requested false and in
        /// progress true hides it. A null job leaves the current state unchanged.
        /// </summary>
        private Task UpdateIsBottomBarHidden(GoJob? goJob)
        {
            if (goJob == null)
            {
                return Task.CompletedTask;
            }

            if (goJob.GoJobType == GoJobType.MyJobs)
            {
                IsApplyButtonHidden = true;
            }
            else
            {
                IsApplyButtonHidden = IsOnboardingRequested || IsOnboardingInProgress;
            }

            return Task.CompletedTask;
        }

        private Task ShowViewsBasedOnOnboardingState()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Waits one second, navigates back to the matching tab, waits half a second more and then
        /// runs the error handling on the main thread.
        /// </summary>
        private async Task OnGetGoJobFailureAsync(ServiceStatus status)
        {
            await Task.Delay(TimeSpan.FromSeconds(1));
            await NavigateBack(_navigationParameter!.GoJobType);

            await Task.Delay(500);

            await base.InvokeOnMainThreadAsync(() =>
            {
                _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_goService.GetJobAsync));
            }, true);
        }

        #endregion 

        #region urgent job

        /// <summary>
        /// Calls the job's phone number, passing false as the second argument instead of true as in
        /// ExecuteCallHelpDeskCommand; a false return shows the general error toast.
        /// </summary>
        private async Task OnApplyUrgentConfirmed(bool ignore)
        {
            if (!PhoneUtils.MakePhoneCall(GoJob!.PhoneNumber, false, nameof(OnApplyUrgentConfirmed)))
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnApplyUrgentConfirmed));
            }
        }
        private Task OnApplyUrgentCancelled(bool ignore)
        {
            return Task.CompletedTask;
        }

        private Task OnApplyUrgentClosed()
        {
            return Task.CompletedTask;
        }
        #endregion

        /// <summary>
        /// Collects the request numbers of ticked jobs across all day entries in list order,
        /// skipping week headers. For example, days [A ticked, B] and [C ticked] give ["A", "C"].
        /// </summary>
        private List<string> GetSelectedClusterJobs()
        {
            var requestNumbers = new List<string>();

            foreach (var jobEntry in ClusterJobs)
            {
                if (jobEntry is not GoClusterDay day)
                {
                    continue;
                }

                requestNumbers.AddRange(day.ClusterJobs.
                                                Where(w => w.IsSelected).
                                                Select(s => s.RequestNumber));
            }

            return requestNumbers;
        }

        /// <summary>
        /// Totals the jobs across all day entries; it is used for the count in the
        /// NotAllMandatoryJobsProvided log message.
        /// </summary>
        private int GetClusterJobCount()
        {
            int count = 0;
            foreach (var jobEntry in ClusterJobs)
            {
                if (jobEntry is not GoClusterDay day)
                {
                    continue;
                }

                count += day.ClusterJobs.Count;
            }

            return count;
        }

        #endregion
    }
}
