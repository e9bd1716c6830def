/*
 * Drives the timesheet overview screen, which lets the user start a timesheet for a chosen week,
 * lists loaded timesheet weeks with paging, and opens a quick-support menu and an external payroll
 * page. Data arrives through success and failure callbacks passed to the timesheet, support and
 * external-navigation services. Each callback clears the loader flag its request raised, then
 * either updates the bound properties or passes the status to HandleErrorServiceResponse.
 * TimeSheetWeeks holds the list. Messenger handlers patch it when a week is edited or removed
 * elsewhere, and a static flag can ask for a full reload when the view is created again. Every
 * path to TimeSheetSubmitViewModel first stores a TimesheetSubmissionInfo under one shared key,
 * then navigates with the week's text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Utils.ExternalNavigation;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Core.ViewModels.TimeSheet;
using MileFen.Core.Enums;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Utils;
using AnalyticsEvents = MeltaVo.Core.ViewModels.TimeSheet.AnalyticsEvents;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;
using NavigationType = MeltaVo.Core.Code.Common.Utils.ExternalNavigation.NavigationType;

namespace MeltaVo.Core.SubViewModels.TimeSheet
{
    using Messages = MeltaVo.Core.Messages.Messages;

    /// <summary>
    /// Holds label texts, list state and loader flags as bound properties. Service callbacks write
    /// these properties, and each setter raises its own change notification for the view.
    /// </summary>
    public class TimeSheetOverviewSubViewModel : BaseSubViewModel, ITranslatedViewModel
    {
        #region Constants
        /// <summary>
        /// Backing fields for translated labels start as empty strings, so bindings read an empty
        /// text rather than null until LoadTranslations runs in Prepare.
        /// </summary>
        private string mStartWeekCardTitleText = string.Empty;

        private string mSelectedStartWeekTitle = string.Empty;

        private string mStartText = string.Empty;

        private string mWeekPickerTitle = string.Empty;

        private string mExtraInfoTitle = string.Empty;

        private string mExtraInfoMessage = string.Empty;

        private string mSelectedWeekTitle = string.Empty;

        private string textLoadMoreLabel = string.Empty;

        private string textLoadingMore = string.Empty;

        /// <summary>
        /// When set to true, the timesheets list is reloaded once the view is created again.
        /// </summary>
        public static bool? DataChangedInSubmitPage;

        /// <summary>
        /// Spoken label for the selected start week. The SelectedStartWeek setter sets it together
        /// with SelectedStartWeekTitle.
        /// </summary>
        private string _selectedStartWeekTitleAccessibilityLabel;
        /// <summary>
        /// Raised for the start, week-details, quick-support and external-payroll requests and for
        /// full reloads. Each of their callbacks lowers it before navigating or reporting.
        /// </summary>
        private bool _isLoaderVisible;

        private string _quickSupportTitleText;

        /// <summary>
        /// Raised with null event args just before navigating from a quick-support reply button.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        private string _externalPayrollTitle;
        private string _externalPayrollDescription;
        private string _externalPayrollButtonText;
        /// <summary>
        /// CheckExternalPayrollAsync only ever sets this to true, never back to false.
        /// </summary>
        private bool _hasExternalPayroll;

        /// <summary>
        /// Keeps the metadata between showing the already-submitted dialog and its positive
        /// callback, because that callback receives only a checkbox flag. It is cleared after the
        /// read-only overview has been opened.
        /// </summary>
        private TimesheetData _timesheetMetadata;

        /// <summary>
        /// Replies from the last successful quick-support fetch. Reply buttons carry only
        /// ActionText and FlowId, so a click looks up the full reply here by FlowId.
        /// </summary>
        private List<SupportUserReply> UserReplies;
        #endregion


        #region Public Properties
        public Color PageBackgroundColor => ColorSets.Background;

        /// <summary>
        /// Guards SubscribeForMvxWeekMessages and UnsubscribeForMvxWeekMessages. Repeated view
        /// creation then never subscribes twice, and destruction never unsubscribes when nothing
        /// was subscribed.
        /// </summary>
        bool subcribedForWeekMessages = false;

        /// <summary>
        /// Status of the last finished list fetch, written by UpdateFetchFeedback. It reads Success
        /// before any request has run.
        /// </summary>
        ServiceStatus lastServiceStatus = ServiceStatus.Success;

        /// <summary>
        /// Set to true when the first list fetch finishes, whether it succeeded or failed, and
        /// never reset here. From then on a full reload uses the pull-to-refresh indicator instead
        /// of the inline loading status.
        /// </summary>
        bool hasLoadedOnce = false;

        bool loadMoreEnabled = false;

        /// <summary>
        /// Starts true so the inline status area is visible before the first fetch.
        /// </summary>
        bool showInlineLoadingStatus = true;

        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;

        public static string AnalyticsComponentName => ScreenAnalytics.TimeSheetOverview;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Formatted on each read, so the title published in ViewAppeared uses the language active
        /// at that moment.
        /// </summary>
        string _headerTitle => Text.Format(Messages.timesheet_overview_title_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Title);
        #endregion


        #region Services
        /// <summary>
        /// These services are filled by MvvmCross property injection, and the lifecycle methods
        /// below rely on them being set.
        /// </summary>
        [MvvmCross.IoC.MvxInject]
		public ITimesheetService TimesheetService { get; set; }

        [MvvmCross.IoC.MvxInject]
        public INavigationInfoService NavigationArgumentService { get; set; }

        [MvvmCross.IoC.MvxInject]
        public ISupportService SupportService { get; set; }

        [MvvmCross.IoC.MvxInject]
        public IMvxMessenger Messenger { get; set; }

        [MvvmCross.IoC.MvxInject]
        public IAppToastService AppToastService { get; set; }

        [MvvmCross.IoC.MvxInject]
        public IDialogService DialogService { get; set; }
        #endregion

        // PUBLIC
        #region Init methods
        public override void Prepare()
        {
            base.Prepare();

            // Labels are translated first. The SelectedStartWeek assignment below also formats
            // text, for the accessibility label.
            LoadTranslations();

            // The picker list is filled synchronously and the week flagged IsCurrent is
            // preselected. List.Find returns the first match, or null when no week has the flag.
            TimeSheetStartWeeks = TimesheetService.GetWeeks();
            SelectedStartWeek = TimeSheetStartWeeks.Find(w => w.IsCurrent);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Sets HasExternalPayroll from the current user's roles. A null role list leaves it
            // false.
            await CheckExternalPayrollAsync();
        }

        public override async void ViewCreated()
        {
            base.ViewCreated();

            // Subscribing before the reload check means update and removal messages published
            // while the reload runs are still handled.
            SubscribeForMvxWeekMessages();

            // A true flag is set back to null before the reload starts, so one flag causes one
            // reload. A false value is not consumed here; ViewAppeared clears it.
            if (DataChangedInSubmitPage.HasValue)
            {
                var dataChanged = DataChangedInSubmitPage.GetValueOrDefault();

                if (dataChanged == true)
                {
                    DataChangedInSubmitPage = null;

                    await ReloadDataAsync();
                }
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // The flag is cleared on every appearance. Only a value set while this view was gone,
            // and seen by ViewCreated, can trigger a reload.
            DataChangedInSubmitPage = null;

            // Configures the shared main header: a help icon wired to OpenQuickSupportCommand, and
            // this screen's title.
            Messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_help"));
            Messenger.Publish(new MainViewModelChangeSecondRightImageButtonClickCommand(this, OpenQuickSupportCommand));
            Messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // Releases the messenger subscriptions taken in ViewCreated.
            UnsubscribeForMvxWeekMessages();
        }

        /// <summary>
        /// Matches on both Week and Year, so week 5 of one year never replaces week 5 of another.
        /// UpdatedSheetsFromEdit is raised even when no loaded week matches.
        /// </summary>
        void OnReceivedTimesheetUpdateMessage(MvxUpdatedTimeSheetWeekMessage message)
        {
            if (message != null && message.UpdatedWeek != null && TimeSheetWeeks != null)
            {
                var indexInList = TimeSheetWeeks.FindIndex(sheet => sheet.Week == message.UpdatedWeek.Week && sheet.Year == message.UpdatedWeek.Year);

                if (indexInList >= 0)
                {
                    // The edit is made on a copy that is then assigned. The TimeSheetWeeks setter
                    // therefore runs, raises its notification and recomputes the empty-state
                    // flags, which editing the existing list in place would skip.
                    var newList = new List<TimesheetSubmitWeek>(TimeSheetWeeks);

                    newList[indexInList] = message.UpdatedWeek;

                    TimeSheetWeeks = newList;
                }

                RaiseSheetListUpdatedDueToUserEdits();
            }
        }

        /// <summary>
        /// Removes the week with the same Week and Year through a copied list, as the update
        /// handler does. It then raises UpdatedSheetsFromEdit and shows a short toast with the week
        /// number. A week that is not loaded produces no event and no toast.
        /// </summary>
        void OnReceivedTimesheetDeletionMessage(MvxRemovedTimeSheetWeekMessage message)
        {
            if (TimeSheetWeeks == null || message == null)
            {
                return;
            }
            var indexInList = TimeSheetWeeks.FindIndex(sheet => sheet.Week == message.Week && sheet.Year == message.Year);

            if (indexInList >= 0)
            {
                var newList = new List<TimesheetSubmitWeek>(TimeSheetWeeks);

                newList.RemoveAt(indexInList);

                TimeSheetWeeks = newList;

                RaiseSheetListUpdatedDueToUserEdits();

                AppToastService.ShowToast(Text.Format(Messages.timesheet_overview_removedsheetafteredit_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default, message.Week), AnalyticsComponentName, ToastState.Normal, ToastDuration.Short);
            }
        }
        #endregion


        // BaseSubViewModel
        #region Translations
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        /// <summary>
        /// Each label is formatted through Text with the TextType matching its role (Default,
        /// Title, Body or Action), and each setter raises its own change notification.
        /// </summary>
        public void LoadTranslations()
        {
            StartWeekCardTitleText = Text.Format(Messages.timesheet_weekselection_contents_title, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            StartText = Text.Format(Messages.timesheet_weekselection_button_text, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            WeekPickerTitle = Text.Format(Messages.timesheet_weekselection_picker_title_text, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            ExtraInfoTitle = Text.Format(Messages.timesheet_weekselection_extrainfo_title, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            ExtraInfoMessage = Text.Format(Messages.timesheet_weekselection_extrainfo_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);

            ExternalPayrollTitle = Text.Format(Messages.timesheet_externalpayroll_title, MeltaVo.Core.Code.Common.Services.Text.TextType.Title);
            ExternalPayrollDescription = Text.Format(Messages.timesheet_externalpayroll_description, MeltaVo.Core.Code.Common.Services.Text.TextType.Body);
            ExternalPayrollButtonText = Text.Format(Messages.timesheet_externalpayroll_button, MeltaVo.Core.Code.Common.Services.Text.TextType.Action);

            LoadMoreWeeksText = Text.Format(Messages.timesheet_overview_loadmore_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            LoadingMoreWeekText = Text.Format(Messages.timesheet_overview_loadmore_loadingmessage, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
        }

        public string StartWeekCardTitleText
        {
            get { return mStartWeekCardTitleText; }
            private set
            {
                mStartWeekCardTitleText = value;
                RaisePropertyChanged(() => StartWeekCardTitleText);
            }
        }

        public string SelectedStartWeekTitle
        {
            get { return mSelectedStartWeekTitle; }
            set
            {
                mSelectedStartWeekTitle = value;
                RaisePropertyChanged(() => SelectedStartWeekTitle);
            }
        }

        public string SelectedStartWeekTitleAccessibilityLabel
        {
            get { return _selectedStartWeekTitleAccessibilityLabel; }
            set
            {
                _selectedStartWeekTitleAccessibilityLabel = value;

                RaisePropertyChanged(() => SelectedStartWeekTitleAccessibilityLabel);
            }
        }

        public string StartText
        {
            get { return mStartText; }
            private set
            {
                mStartText = value;
                RaisePropertyChanged(() => StartText);
            }
        }

        public string WeekPickerTitle
        {
            get { return mWeekPickerTitle; }
            private set
            {
                mWeekPickerTitle = value;
                RaisePropertyChanged(() => WeekPickerTitle);
            }
        }

        public string ExtraInfoTitle
        {
            get { return mExtraInfoTitle; }
            private set
            {
                mExtraInfoTitle = value;
                RaisePropertyChanged(() => ExtraInfoTitle);
            }
        }
        /// <summary>
        /// Unlike the other properties, this one uses SetProperty, which raises the notification
        /// only when the value actually changes.
        /// </summary>
        public bool IsLoaderVisible
        {
            get => _isLoaderVisible;
            set => SetProperty(ref _isLoaderVisible, value);
        }

        public string ExtraInfoMessage
        {
            get { return mExtraInfoMessage; }
            private set
            {
                mExtraInfoMessage = value;
                RaisePropertyChanged(() => ExtraInfoMessage);
            }
        }

        public string LoadMoreWeeksText
        {
            get { return textLoadMoreLabel; }
            private set
            {
                textLoadMoreLabel = value;
                RaisePropertyChanged(() => LoadMoreWeeksText);
            }
        }

        public string LoadingMoreWeekText
        {
            get { return textLoadingMore; }
            private set
            {
                textLoadingMore = value;
                RaisePropertyChanged(() => LoadingMoreWeekText);
            }
        }

        string mFeedBackText;

        public string FeedBackText
        {
            get { return mFeedBackText; }
            private set
            {
                mFeedBackText = value;
                RaisePropertyChanged(() => FeedBackText);
            }
        }

        public string QuickSupportTitleText
        {
            get { return _quickSupportTitleText; }
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        public string ExternalPayrollTitle
        {
            get
            {
                return _externalPayrollTitle;
            }
            private set
            {
                _externalPayrollTitle = value;
                RaisePropertyChanged(() => ExternalPayrollTitle);
            }
        }

        public string ExternalPayrollDescription
        {
            get
            {
                return _externalPayrollDescription;
            }
            private set
            {
                _externalPayrollDescription = value;
                RaisePropertyChanged(() => ExternalPayrollDescription);
            }
        }

        public string ExternalPayrollButtonText
        {
            get
            {
                return _externalPayrollButtonText;
            }
            private set
            {
                _externalPayrollButtonText = value;
                RaisePropertyChanged(() => ExternalPayrollButtonText);
            }
        }
        #endregion


        #region TimeSheet
        TimesheetWeek mSelectedStartWeek;

        /// <summary>
        /// Besides storing the week, the setter derives the visible title from the week's ToString.
        /// It also builds a spoken label from the week number and the start and end dates, each
        /// formatted as "d MMMM yyyy".
        /// </summary>
        public TimesheetWeek SelectedStartWeek
        {
            get { return mSelectedStartWeek; }
            set
            {
                mSelectedStartWeek = value;
                RaisePropertyChanged(() => SelectedStartWeek);

                SelectedStartWeekTitle = mSelectedStartWeek.ToString();

                // Text is read with a null-conditional here, so if Text is null the accessibility
                // label is set to null.
                SelectedStartWeekTitleAccessibilityLabel = 
                    Text?.Format(Messages.accessibility_voiceover_label_weektitle, MeltaVo.Core.Code.Common.Services.Text.TextType.Default, 
                                 mSelectedStartWeek.Week, 
                                 mSelectedStartWeek.StartDate.Convert("d MMMM yyyy"),
                                 mSelectedStartWeek.EndDate.Convert("d MMMM yyyy"));
            }
        }

        List<TimesheetWeek> mTimeSheetStartWeeks;

        public List<TimesheetWeek> TimeSheetStartWeeks
        {
            get { return mTimeSheetStartWeeks; }
            set
            {
                mTimeSheetStartWeeks = value;
                RaisePropertyChanged(() => TimeSheetStartWeeks);
            }
        }

        List<TimesheetSubmitWeek> mTimeSheetWeeks;

        /// <summary>
        /// Assigning a list recomputes HasTimeSheetWeeks and ShowNoTimeSheetWeeksMessage as
        /// opposites. A null or empty list gives false and true; one or more weeks gives true and
        /// false.
        /// </summary>
        public List<TimesheetSubmitWeek> TimeSheetWeeks
        {
            get { return mTimeSheetWeeks; }
            set
            {
                mTimeSheetWeeks = value;
                RaisePropertyChanged(() => TimeSheetWeeks);
                HasTimeSheetWeeks = mTimeSheetWeeks != null && mTimeSheetWeeks.Count > 0;
                ShowNoTimeSheetWeeksMessage = mTimeSheetWeeks == null || mTimeSheetWeeks.Count == 0;
            }
        }

        /// <summary>
        /// The week tapped in the overview list. ExecuteShowWeekDetailsCommand reads its Year and
        /// Week.
        /// </summary>
        TimesheetSubmitWeek mSelectedWeek;

        bool mHasTimeSheetWeeks;

        bool mHhowNoTimeSheetWeeksMessage;

        bool mRefreshing;

        bool mRefreshingInline;

        bool mIsLoadingPreviousWeeks;

        public TimesheetSubmitWeek SelectedWeek
        {
            get { return mSelectedWeek; }
            set
            {
                mSelectedWeek = value;
                RaisePropertyChanged(() => SelectedWeek);
            }
        }

        public bool HasTimeSheetWeeks
        {
            get { return mHasTimeSheetWeeks; }
            set
            {
                mHasTimeSheetWeeks = value;
                RaisePropertyChanged(() => HasTimeSheetWeeks);
            }
        }

        public bool ShowNoTimeSheetWeeksMessage
        {
            get { return mHhowNoTimeSheetWeeksMessage; }
            set
            {
                mHhowNoTimeSheetWeeksMessage = value;
                RaisePropertyChanged(() => ShowNoTimeSheetWeeksMessage);
            }
        }

        /// <summary>
        /// Pull-to-refresh indicator. ApplyFullReloadingFeedback sets it to the opposite of
        /// IsRefreshingInline, so a reload shows only one of the two indicators.
        /// </summary>
        public bool IsRefreshing
        {
            get { return mRefreshing; }
            set
            {
                mRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        public bool IsRefreshingInline
        {
            get { return mRefreshingInline; }
            set
            {
                mRefreshingInline = value;
                RaisePropertyChanged(() => IsRefreshingInline);
            }
        }

        public bool HasLoadedOnce
        {
            get { return hasLoadedOnce; }
            private set
            {
                hasLoadedOnce = value;
                RaisePropertyChanged(() => HasLoadedOnce);
            }
        }

        /// <summary>
        /// Written by ApplyFullReloadingFeedback, OnSuccesLoadWeeks, OnSuccesLoadMoreWeeks and
        /// UpdateFetchFeedback, and the last write wins.
        /// </summary>
        public bool LoadMoreEnabled
        {
            get { return loadMoreEnabled; }
            private set
            {
                loadMoreEnabled = value;
                RaisePropertyChanged(() => LoadMoreEnabled);
            }
        }

        public bool ShowInlineLoadingStatus
        {
            get { return showInlineLoadingStatus; }
            private set
            {
                showInlineLoadingStatus = value;
                RaisePropertyChanged(() => ShowInlineLoadingStatus);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading previous weeks.
        /// </summary>
        /// <value><c>true</c> if this instance is loading previous weeks; otherwise, <c>false</c>.</value>
        public bool IsLoadingPreviousWeeks
        {
            get { return mIsLoadingPreviousWeeks; }
            set
            {
                mIsLoadingPreviousWeeks = value;
                RaisePropertyChanged(() => IsLoadingPreviousWeeks);
            }
        }

        /// <summary>
        /// Gets the last service status.
        /// </summary>
        /// <value>The last service status.</value>
        public ServiceStatus LastServiceStatus
        {
            get
            {
                return lastServiceStatus;
            }
            private set
            {
                lastServiceStatus = value;
                RaisePropertyChanged(() => LastServiceStatus);
            }
        }

        public bool HasExternalPayroll
        {
            get
            {
                return _hasExternalPayroll;
            }
            set
            {
                _hasExternalPayroll = value;
                RaisePropertyChanged(() => HasExternalPayroll);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Commands are created on first read and cached in their fields, so every binding receives
        /// the same instance.
        /// </summary>
        IMvxAsyncCommand mStartCommand;

        /// <summary>
        /// Gets the Start command.
        /// </summary>
        /// <value>The Start command.</value>
        public IMvxAsyncCommand StartCommand
        {
            get
            {
                return mStartCommand ?? (mStartCommand = new MvxAsyncCommand(async () => await ExecuteStartCommand()));
            }
        }


        IMvxAsyncCommand<TimesheetWeek> mSelectWeekCommand;

        public IMvxAsyncCommand<TimesheetWeek> SelectWeekCommand
        {
            get
            {
                return mSelectWeekCommand ?? (mSelectWeekCommand = new MvxAsyncCommand<TimesheetWeek>(async sheet => await ExecuteSelectWeekCommand(sheet)));
            }
        }

        IMvxAsyncCommand mLoadMoreWeeksCommand;

        public IMvxAsyncCommand LoadMoreWeeksCommand
        {
            get
            {
                // Built through MvxUtils.CreateAsyncCommand around a synchronous method.
                return mLoadMoreWeeksCommand ?? (mLoadMoreWeeksCommand = MvxUtils.CreateAsyncCommand(ExecuteLoadMoreWeeksCommand));
            }
        }

        IMvxAsyncCommand _openQuickSupportCommand;

        public IMvxAsyncCommand OpenQuickSupportCommand
        {
            get => _openQuickSupportCommand ?? (_openQuickSupportCommand = new MvxAsyncCommand(HandleOpenQuickSupportCommand));
        }

        IMvxAsyncCommand _closeQuickSupportCommand;

        public IMvxAsyncCommand CloseQuickSupportCommand
        {
            get => _closeQuickSupportCommand ?? (_closeQuickSupportCommand = new MvxAsyncCommand(async () => await ExecuteCloseQuickSupportCommand()));
        }

        MvxAsyncCommand<SupportUserReplyButton> _supportUserReplyButtonCommand;

        public MvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand
        {
            get => _supportUserReplyButtonCommand ?? (_supportUserReplyButtonCommand = new MvxAsyncCommand<SupportUserReplyButton>(async (button) => await HandleSupportUserReplyButtonClickCommand(button)));
        }

        /// <summary>
        /// Unlike the cached commands, this property returns a new command object on every read.
        /// </summary>
        public IMvxAsyncCommand ExternalPayrollButtonClicked => new MvxAsyncCommand(ExecuteExternalPayrollButtonClickedCommand);

        /// <summary>
        /// Logs the chosen week number and makes that week the selected start week, whose setter
        /// refreshes the title texts. It completes synchronously.
        /// </summary>
        Task ExecuteSelectWeekCommand(TimesheetWeek timesheetWeek)
        {
            SendAnalytics(AnalyticsEvents.event_select_timesheet_week_dropdown, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_week_number, timesheetWeek.Week.ToString() },
            });

            SelectedStartWeek = timesheetWeek;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starting a week first fetches its metadata. ValidateRequirementsAndStart receives the
        /// data on success and HandleFailedToFetchTimesheetMetadata receives the status on failure,
        /// and the loader stays up until one of them lowers it.
        /// </summary>
        async Task ExecuteStartCommand()
        {
            // When no start week is selected, an empty string is logged as the week number.
            SendAnalytics(AnalyticsEvents.event_start_timesheet_week, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_week_number, SelectedStartWeek?.Week.ToString() ?? string.Empty },
            });

            IsLoaderVisible = true;
            await TimesheetService.GetMetadataAsync(SelectedStartWeek, ValidateRequirementsAndStart, HandleFailedToFetchTimesheetMetadata);
        }

        async Task HandleFailedToFetchTimesheetMetadata(ServiceStatus status)
        {
            IsLoaderVisible = false;

            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// The checks run in order. No placements shows a warning toast. Already submitted
        /// timesheets open a confirmation dialog. Only when both checks pass does submission start,
        /// and the loader is lowered before each early return.
        /// </summary>
        async Task ValidateRequirementsAndStart(TimesheetData timeSheetMetadata)
        {
            if (!timeSheetMetadata.HasPlacements)
            {
                IsLoaderVisible = false;

                NotifyNoPlacements();

                return;
            }

            if (timeSheetMetadata.HasSubmittedTimesheets())
            {
                IsLoaderVisible = false;

                NotifyAlreadySubmittedForWeek(timeSheetMetadata);

                return;
            }

            await StartWeekSubmission(timeSheetMetadata);
        }

        /// <summary>
        /// The long warning toast is shown through ThreadHelper.InvokeOnMainThread.
        /// </summary>
        void NotifyNoPlacements()
        {
            ThreadHelper.InvokeOnMainThread(async () =>
            { 
                await AppToastService.ShowToast(Text.Format(Messages.timesheet_weekselection_validationmessages_noplacements_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default), AnalyticsComponentName, ToastState.Warning, ToastDuration.Long);
            });
        }

        void NotifyAlreadySubmittedForWeek(TimesheetData timesheetMetadata)
        {
            _timesheetMetadata = timesheetMetadata;

            ThreadHelper.InvokeOnMainThread(async () =>
            {
                // The positive button opens the submitted week read-only through
                // OnPositiveAppInteraction. Cancel and close do nothing, so the stored metadata
                // stays until the next dialog overwrites it.
                await DialogService.ShowDoubleButtonDialog(new DialogSettings
                {
                    TitleText = Text.Format(Messages.timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_title, MeltaVo.Core.Code.Common.Services.Text.TextType.Title),
                    BodyText = Text.Format(Messages.timesheet_weekselection_validationmessages_alreadysubmittedpopup_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Body),
                    PositiveButtonText = Text.Format(Messages.timesheet_weekselection_validationmessages_alreadysubmittedpopup_showoverview_text, MeltaVo.Core.Code.Common.Services.Text.TextType.Action),
                    NegativeButtonText = Text.Format(Messages.actions_cancel_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Action)
                }, OnPositiveAppInteraction, OnCancelAppInteraction, OnCloseAppInteraction);
            });
        }

        /// <summary>
        /// Nothing happens when no metadata is stored. The field is cleared only after navigation
        /// has returned.
        /// </summary>
        async Task OnPositiveAppInteraction(bool isChecked)
        {
            if (_timesheetMetadata != null)
            {
                await ShowReadOnlyTimesheetsOverview(_timesheetMetadata);

                _timesheetMetadata = null;
            }
        }

        /// <summary>
        /// Both the stored info and the navigation argument use SelectedStartWeek, not the week
        /// inside the metadata.
        /// </summary>
        async Task ShowReadOnlyTimesheetsOverview(TimesheetData currentMetadata)
        {
            var submissionInfo = new TimesheetSubmissionInfo(SelectedStartWeek, currentMetadata, true);

            await NavigationArgumentService.StoreNavigationInfo("timesheet_submission_info", submissionInfo);
            await NavigationService.Navigate<TimeSheetSubmitViewModel, string>(SelectedStartWeek.ToString());
        }

        /// <summary>
        /// Cancel and close complete immediately and change no state.
        /// </summary>
        Task OnCancelAppInteraction(bool isChecked)
        {
            return Task.CompletedTask;
        }

        Task OnCloseAppInteraction()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// The info is stored under the shared key before Navigate runs, and the loader is lowered
        /// just before leaving the screen.
        /// </summary>
        async Task StartWeekSubmission(TimesheetData timeSheetMetadata)
        {
            var submissionInfo = new TimesheetSubmissionInfo(SelectedStartWeek, timeSheetMetadata, true);

            await NavigationArgumentService.StoreNavigationInfo("timesheet_submission_info", submissionInfo);

            IsLoaderVisible = false;

            await NavigationService.Navigate<TimeSheetSubmitViewModel, string>(submissionInfo.Week.ToString());
        }

        /// <summary>
        /// Passes the Year and Week of the last loaded week to GetTimesheetWeeks together with the
        /// load-more callbacks. The call is not awaited, and IsLoadingPreviousWeeks stays true
        /// until OnSuccesLoadMoreWeeks or OnErrorLoadMoreWeeks resets it.
        /// </summary>
        void ExecuteLoadMoreWeeksCommand()
        {
            SendAnalytics(AnalyticsEvents.event_load_more_timesheet_overview, null);

            IsLoadingPreviousWeeks = true;

            // With no weeks loaded there is no last week to pass, so the flag is reset at once and
            // nothing is requested.
            if (TimeSheetWeeks != null && TimeSheetWeeks.Count > 0)
            {
                TimesheetService.GetTimesheetWeeks(OnSuccesLoadMoreWeeks, OnErrorLoadMoreWeeks, TimeSheetWeeks[TimeSheetWeeks.Count - 1].Year, TimeSheetWeeks[TimeSheetWeeks.Count - 1].Week);
            }
            else
            {
                IsLoadingPreviousWeeks = false;
            }
        }

        /// <summary>
        /// Raised with null args after a load-more page has been appended.
        /// </summary>
        public event EventHandler OnLoadMoreTimeSheetsSucces;

        /// <summary>
        /// Raised with null args after a week edit or removal from elsewhere has been applied to
        /// the list.
        /// </summary>
        public event EventHandler UpdatedSheetsFromEdit;

        /// <summary>
        /// The handler is copied to a local before invoking, so an unsubscribe between the null
        /// check and the call cannot null it.
        /// </summary>
        void RaiseOnLoadMoreTimeSheetsSucces()
        {
            var eventHandler = OnLoadMoreTimeSheetsSucces;

            eventHandler?.Invoke(this, null);
        }

        void RaiseSheetListUpdatedDueToUserEdits()
        {
            var eventHandler = UpdatedSheetsFromEdit;

            eventHandler?.Invoke(this, null);
        }

        /// <summary>
        /// Shows the loader and requests the timesheet support shortcut. The result arrives in
        /// GetSupportShortcutStepSuccess or GetSupportShortcutStepFailure.
        /// </summary>
        async Task HandleOpenQuickSupportCommand()
        {
            SendAnalytics(AnalyticsEvents.event_tap_to_timesheet_question_overview, null);

            IsLoaderVisible = true;

            await SupportService.GetShortcutStepAsync(Model.Support.Enums.SupportShortcutType.Timesheet, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
        }

        /// <summary>
        /// A null result sets the title and UserReplies to null and yields an empty button list,
        /// which is still passed to OnOpenQuickSupportCommandSuccess.
        /// </summary>
        Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            IsLoaderVisible = false;

            QuickSupportTitleText = result?.MessageText;
            UserReplies = result?.UserReplies;

            var buttons = CreateReplyButtons(UserReplies);

            OnOpenQuickSupportCommandSuccess?.Invoke(this, buttons);

            return Task.CompletedTask;
        }

        async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            IsLoaderVisible = false;

            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Raises WillNavigateToSupportView first, then takes the first reply whose FlowId matches
        /// the button and logs its ActionText. It then navigates to SupportViewModel with that
        /// reply serialized by the resolved IMvxJsonConverter.
        /// </summary>
        async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = UserReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            SendAnalytics(AnalyticsEvents.event_tap_timesheet_question, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_link_title, reply.ActionText }
            });

            var navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>().SerializeObject(reply);

            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Builds one button per reply, copying ActionText and FlowId and sharing
        /// SupportUserReplyButtonCommand. Null or empty input gives an empty list.
        /// </summary>
        List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var buttons = new List<SupportUserReplyButton>();

            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    buttons.Add(new SupportUserReplyButton { ActionText = reply.ActionText, FlowId = reply.FlowId, ClickCommand = SupportUserReplyButtonCommand });
                }
            }

            return buttons;
        }

        /// <summary>
        /// Completes immediately without changing any state.
        /// </summary>
        Task ExecuteCloseQuickSupportCommand()
        {
            return Task.CompletedTask;
        }
        #endregion


        // PROTECTED
        #region Data service connection methods
        protected override async Task ReloadDataAsync()
        {
            // Sets the loading indicators before requesting, then awaits the weeks with
            // OnSuccesLoadWeeks and OnFullReloadFailed as callbacks.
            ApplyFullReloadingFeedback();

            await TimesheetService.GetTimesheetWeeks(OnSuccesLoadWeeks, OnFullReloadFailed);
        }

        /// <summary>
        /// Lowers the loader and reports the failure through UpdateFetchFeedback. The previously
        /// loaded weeks stay in place.
        /// </summary>
        async Task OnFullReloadFailed(ServiceStatus status)
        {
            IsLoaderVisible = false;

            await UpdateFetchFeedback(status, popupIfNeeded: true);
        }

        /// <summary>
        /// Replaces the whole list with the fetched weeks.
        /// </summary>
        async Task OnSuccesLoadWeeks(List<TimesheetSubmitWeek> timesheets)
        {
            IsLoaderVisible = false;

            TimeSheetWeeks = timesheets;
            // Load more is enabled only when the page holds exactly TimesheetService.MaxResult
            // weeks; a shorter page disables it. UpdateFetchFeedback, awaited next, then sets
            // LoadMoreEnabled again from whether any weeks are listed.
            LoadMoreEnabled = timesheets?.Count == Services.Impl.TimesheetService.MaxResult;

            await UpdateFetchFeedback(ServiceStatus.Success, popupIfNeeded: true);
        }

        /// <summary>
        /// Appends the page to the existing list in place, so the TimeSheetWeeks setter does not
        /// run. An empty page disables load more, and any non-empty page keeps it enabled.
        /// </summary>
        Task OnSuccesLoadMoreWeeks(List<TimesheetSubmitWeek> timesheets)
        {
            IsLoadingPreviousWeeks = false;

            TimeSheetWeeks.AddRange(timesheets);

            LoadMoreEnabled = timesheets.Count > 0;

            // Required because the list instance is unchanged; without this call bindings would
            // not see the appended weeks.
            RaisePropertyChanged(() => TimeSheetWeeks);

            RaiseOnLoadMoreTimeSheetsSucces();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the paging flag and reports the status. The weeks already loaded stay.
        /// </summary>
        async Task OnErrorLoadMoreWeeks(ServiceStatus status)
        {
            IsLoadingPreviousWeeks = false;

            await UpdateFetchFeedback(status, popupIfNeeded: true);
        }
        #endregion

        #region Feedback (loading "status view")
        /// <summary>
        /// Picks one loading indicator. Before the first load with no weeks, the inline status and
        /// IsRefreshingInline become true and IsRefreshing false, so the loading text shows inline.
        /// On a later reload with, say, 5 weeks, inline is false and IsRefreshing is true. Load
        /// more is disabled until the fetch ends.
        /// </summary>
        void ApplyFullReloadingFeedback()
        {
            ShowInlineLoadingStatus = !HasLoadedOnce && (TimeSheetWeeks == null || TimeSheetWeeks.Count == 0);
            IsRefreshingInline = ShowInlineLoadingStatus;
            IsRefreshing = !IsRefreshingInline;
            FeedBackText = Text.Format(Messages.timesheet_overview_loadingdata_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
            LoadMoreEnabled = false;

            // In both cases above, recomputing gives the same ShowInlineLoadingStatus as set at
            // the start of this method.
            UpdateInlineFeedbackVisibility();
        }

        /// <summary>
        /// Ends a list request: stores the status, stops both refresh indicators and sets the
        /// feedback text. Success with weeks clears the text. Success with none shows the
        /// no-timesheets message, which becomes visible because the inline status then turns on.
        /// Any other status clears the text and is passed to HandleErrorServiceResponse before
        /// HasLoadedOnce is set.
        /// </summary>
        async Task UpdateFetchFeedback(ServiceStatus serviceStatus, bool popupIfNeeded)
        {
            LastServiceStatus = serviceStatus;

            IsRefreshing = false;
            IsRefreshingInline = false;

            switch (serviceStatus)
            {
                case ServiceStatus.Success:
                    FeedBackText = (TimeSheetWeeks != null && TimeSheetWeeks.Count != 0) ? string.Empty : Text.Format(Messages.timesheet_overview_notimesheets_message, MeltaVo.Core.Code.Common.Services.Text.TextType.Default);
                    break;
                default:
                    FeedBackText = string.Empty;

                    await HandleErrorServiceResponse(serviceStatus);
                    
                    break;
            }

            // Load more is offered whenever any weeks are listed, overriding the page-size check
            // in OnSuccesLoadWeeks.
            LoadMoreEnabled = HasAnyTimesheetsToShow();

            HasLoadedOnce = true;

            UpdateInlineFeedbackVisibility();
        }

        /// <summary>
        /// The inline status shows until the first load completes, and afterwards only while not
        /// refreshing and the list is empty. For example, with HasLoadedOnce true and IsRefreshing
        /// false, zero weeks gives true and three weeks gives false.
        /// </summary>
        bool UpdateInlineFeedbackVisibility()
        {
            ShowInlineLoadingStatus = !HasLoadedOnce || (!IsRefreshing && !HasAnyTimesheetsToShow());
            return ShowInlineLoadingStatus;
        }

        bool HasAnyTimesheetsToShow()
        {
            return TimeSheetWeeks != null && TimeSheetWeeks.Count > 0;
        }
        #endregion

        #region Command: ShowWeekDetails
        IMvxAsyncCommand mShowWeekDetailsCommand;

        public IMvxAsyncCommand ShowWeekDetailsCommand
        {
            get
            {
                return mShowWeekDetailsCommand ?? (mShowWeekDetailsCommand = MvxUtils.CreateAsyncCommand(ExecuteShowWeekDetailsCommand));
            }
        }

        /// <summary>
        /// Fetches the full data of SelectedWeek by Year and Week before opening it. The call is
        /// not awaited, and the loader stays up until OnSuccessLoadWeek or OnErrorLoadWeek.
        /// </summary>
        void ExecuteShowWeekDetailsCommand()
        {
            SendAnalytics(AnalyticsEvents.event_open_timesheet_week_from_overview, new Dictionary<string, object>
            {
                { AnalyticsEvents.parameter_week_number, SelectedWeek?.Week.ToString() ?? string.Empty },
            });

            IsLoaderVisible = true;

            TimesheetService.GetTimesheetWeek(OnSuccessLoadWeek, OnErrorLoadWeek, SelectedWeek.Year, SelectedWeek.Week);
        }

        /// <summary>
        /// Builds metadata from the fetched week's Week, Year and Placements, stores it with the
        /// week under the shared key, then opens the submit page.
        /// </summary>
        async Task OnSuccessLoadWeek(TimesheetSubmitWeek timesheet)
        {
            IsRefreshing = false;
            IsRefreshingInline = false;

            // A null week from the service is handled as ServiceStatus.Error.
            if (timesheet == null)
            {
                await OnErrorLoadWeek(ServiceStatus.Error);
            }
            else
            {
                var timeSheetMetadata = new TimesheetData
                {
                    Week = timesheet.Week,
                    Year = timesheet.Year,
                    Placements = timesheet.Placements
                };

                var submissionInfo = new TimesheetSubmissionInfo(timesheet, timeSheetMetadata, true);

                await NavigationArgumentService.StoreNavigationInfo("timesheet_submission_info", submissionInfo);

                IsLoaderVisible = false;

                await NavigationService.Navigate<TimeSheetSubmitViewModel, string>(submissionInfo.Week.ToString());
            }
        }

        /// <summary>
        /// Goes through UpdateFetchFeedback, so a failed detail fetch also updates
        /// LastServiceStatus, the feedback text and LoadMoreEnabled, as a failed list fetch does.
        /// </summary>
        async Task OnErrorLoadWeek(ServiceStatus status)
        {
            IsLoaderVisible = false;

            IsLoadingPreviousWeeks = false;
            await UpdateFetchFeedback(status, popupIfNeeded: true);
        }
        #endregion


        #region Command: ShowMoreInfoPicker
        IMvxAsyncCommand<bool> mShowMoreInfoPickerCommand;

        public IMvxAsyncCommand<bool> ShowMoreInfoPickerCommand
        {
            get
            {
                return mShowMoreInfoPickerCommand ?? (mShowMoreInfoPickerCommand = new MvxAsyncCommand<bool>(async b => await ShowMoreInfoPicker(b)));
            }
        }

        /// <summary>
        /// Completes immediately whatever isExpanded is.
        /// </summary>
        Task ShowMoreInfoPicker(bool isExpanded)
        {
            return Task.CompletedTask;
        }
        #endregion

        #region Command: ShowMoreInfoWeek
        IMvxAsyncCommand<ShowMoreInfoWeekParameters> mShowMoreInfoWeekCommand;

        public IMvxAsyncCommand<ShowMoreInfoWeekParameters> ShowMoreInfoWeekCommand
        {
            get
            {
                return mShowMoreInfoWeekCommand ?? (mShowMoreInfoWeekCommand = new MvxAsyncCommand<ShowMoreInfoWeekParameters>(async @params => await ShowMoreInfoWeek(@params)));
            }
        }

        Task ShowMoreInfoWeek(ShowMoreInfoWeekParameters parameters)
        {
            return Task.CompletedTask;
        }
        #endregion


        #region Messaging (Observer pattern)
        /// <summary>
        /// Tokens from the messenger. MvvmCross subscriptions are weak by default, so the tokens
        /// are kept here for as long as the view lives and disposed on unsubscribe.
        /// </summary>
        MvxSubscriptionToken weekUpdateListenerToken;
        MvxSubscriptionToken weekDeletionListenerToken;

        /// <summary>
        /// A second call returns early because of the flag, and each token is taken only when its
        /// field is empty.
        /// </summary>
        void SubscribeForMvxWeekMessages()
        {
            if (subcribedForWeekMessages)
            {
                return;
            }

            if (weekUpdateListenerToken is null)
            {
                // The messenger is resolved from the container, not taken from the injected
                // Messenger property. If resolution gives null, the token stays null and the flag
                // is still set.
                weekUpdateListenerToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxUpdatedTimeSheetWeekMessage>(OnReceivedTimesheetUpdateMessage);
            }

            if (weekDeletionListenerToken is null)
            {
                weekDeletionListenerToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxRemovedTimeSheetWeekMessage>(OnReceivedTimesheetDeletionMessage);
            }

            subcribedForWeekMessages = true;
        }

        /// <summary>
        /// Unsubscribes by token, disposes the token and nulls it, so a later
        /// SubscribeForMvxWeekMessages takes a fresh one.
        /// </summary>
        void UnsubscribeForMvxWeekMessages()
        {
            if (!subcribedForWeekMessages)
            {
                return;
            }

            if (weekUpdateListenerToken is not null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxUpdatedTimeSheetWeekMessage>(weekUpdateListenerToken);
                weekUpdateListenerToken.Dispose();
                weekUpdateListenerToken = null;
            }

            if (weekDeletionListenerToken is not null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxRemovedTimeSheetWeekMessage>(weekDeletionListenerToken);
                weekDeletionListenerToken.Dispose();
                weekDeletionListenerToken = null;
            }

            subcribedForWeekMessages = false;
        }
        #endregion

        #region External Payroll

        /// <summary>
        /// Sets HasExternalPayroll when the current roles contain ExternalPayroll. A null list or a
        /// missing role changes nothing.
        /// </summary>
        async Task CheckExternalPayrollAsync()
        {
            var userRoles = await UserService.GetCurrentUserRolesAsync();
            if (userRoles != null)
            {
                if (userRoles.Contains(UserRole.ExternalPayroll))
                {
                    HasExternalPayroll = true;
                }
            }
        }

        /// <summary>
        /// Requests the URL for NavigationType.ExternalPayroll with success and failure callbacks.
        /// The loader stays visible until one of them runs.
        /// </summary>
        async Task ExecuteExternalPayrollButtonClickedCommand()
        {
            IsLoaderVisible = true;

            await ExternalNavigationUtils.GetExternalUrlAsync(NavigationType.ExternalPayroll, GetExternalUrlSuccessAsync, GetExternalUrlFailureAsync);
        }

        /// <summary>
        /// A null or empty URL is reported as ServiceStatus.Error instead of opening a page.
        /// </summary>
        async Task GetExternalUrlSuccessAsync(string externalPayrollUrl)
        {
            IsLoaderVisible = false;

            if (!string.IsNullOrEmpty(externalPayrollUrl))
            {
                ShowWebPage(externalPayrollUrl);
            }
            else
            {
                await HandleErrorServiceResponse(ServiceStatus.Error);
            }
        }

        async Task GetExternalUrlFailureAsync(ServiceStatus serviceStatus)
        {
            IsLoaderVisible = false;

            await HandleErrorServiceResponse(serviceStatus);
        }

        #endregion

    }
}
