/*
 * Drives the availability screen inside the main view. Prepare loads the translated option texts.
 * ViewCreated subscribes to two messenger messages, and ViewDestroy disposes both subscriptions
 * again. While subscribed, a week refresh message becomes an OnReceivedNewAvailabilityAdded event
 * carrying its year and week, and a service status message is handed to
 * HandleErrorServiceResponse. Each time the view appears, it publishes the page title and a help
 * button to the main view model. Most commands only record analytics. The two request commands
 * navigate to AvailabilityRequestViewModel with a start date, and the help button opens the extra
 * explanation page.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Extensions;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Availability;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Availability;

namespace MeltaVo.Core.SubViewModels.Availability
{
    /// <summary>
    /// Year and week of year taken from a PresentAndRefreshAvailabilityWeekMessage, telling
    /// subscribers which week to present and refresh.
    /// </summary>
    public class AvailabilityAddedEventArgs : EventArgs
    {
        public AvailabilityAddedEventArgs(int year, int week)
        {
            Year = year;
            WeekOfYear = week;
        }

        public int Year { get; private set; }

        public int WeekOfYear { get; private set; }
    }
    
   /// <summary>
   /// Implements ITranslatedViewModel, so a language switch calls OnLanguageChanged, which reloads
   /// the three bound texts.
   /// </summary>
   public class AvailabilitySubViewModel : BaseSubViewModel, ITranslatedViewModel
    {
        // Constants
        public static string AnalyticsComponentName => ScreenAnalytics.Availability;
        public Color PageBackgroundColor => ColorSets.Background;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        /// <summary>
        /// Raised only from OnReceiverPresentMessage, so it fires only between ViewCreated and
        /// ViewDestroy, while the messenger subscription token is alive.
        /// </summary>
        public event EventHandler<AvailabilityAddedEventArgs> OnReceivedNewAvailabilityAdded;

        /* PRIVATES */
        private void RaiseAvailabilityAdded(int year, int week)
        {
            // With no subscribers the null-conditional skips the call, and the message is dropped.
            OnReceivedNewAvailabilityAdded?.Invoke(this, new AvailabilityAddedEventArgs(year, week));
        }

        /// <summary>
        /// Computed on every read, so the title published in ViewAppeared uses whatever language
        /// Text formats in at that moment.
        /// </summary>
        private string _headerTitle => Text.Format(Messages.Messages.availability_title_message, TextType.Title);

        private readonly IMvxMessenger _messenger;

        /* Tokens */
        private IDisposable mPresentAndRefreshListenerToken;
        /// <summary>
        /// The tokens returned by Subscribe are kept in fields so the subscriptions stay active and
        /// ViewDestroy can end them by disposing the tokens.
        /// </summary>
        private IDisposable mServiceResponseStatusToken;

        /* Commands */
        private IMvxAsyncCommand<WeekInfo> mRequestNewAvailabilityInWeekCommand;
        /// <summary>
        /// Backing fields for the lazily built commands: each public property creates its command
        /// on first read with ??= and returns the same instance afterwards.
        /// </summary>
        private IMvxAsyncCommand<AvailabilityDay> mRequestNewAvailabilityForDayCommand;
        private IMvxAsyncCommand<AvailabilityDay> mCloseDayDialogCommand;
        private IMvxAsyncCommand<WeekInfo> mShowCurrentWeekCommand;
        private IMvxAsyncCommand<bool> mButtonLayoutToggledCommand;
        private IMvxAsyncCommand mNextWeekClickedCommand;
        private IMvxAsyncCommand mPreviousWeekClickedCommand;
        private IMvxAsyncCommand<AvailabilityDay> mAvailabilityDayClickedCommand;

        /// <summary>
        /// The injected messenger is used only for publishing in ViewAppeared; ViewCreated resolves
        /// its own instance for subscribing.
        /// </summary>
        public AvailabilitySubViewModel(IMvxMessenger messenger)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// Translations are loaded before the view binds, so the text properties hold translated
        /// text instead of their initial empty strings.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
        }

        // Lifecycle

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Any week's refresh message reaches this handler; the year and week are forwarded
            // unchanged in the event.
            mPresentAndRefreshListenerToken = DependencyUtils.Resolve<IMvxMessenger>()
                .Subscribe<PresentAndRefreshAvailabilityWeekMessage>(OnReceiverPresentMessage);
            mServiceResponseStatusToken = DependencyUtils.Resolve<IMvxMessenger>()
                .Subscribe<MvxServiceResponseStatusMessage>(OnServiceStatusResponse);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // These messages are published on every appearance, not once, so the title and help
            // button are set again each time this page is shown.
            _messenger.Publish(new MainViewModelChangeSecondRightImageButtonResource(this, "basic_help"));
            // A new command instance is sent each time; it navigates to
            // AvailabilityExtraExplanationViewModel without parameters.
            _messenger.Publish(new MainViewModelChangeSecondRightImageButtonClickCommand(this, new MvxAsyncCommand(ExecuteOpenAvailabilityExtraExplanationViewModelCommandAsync)));
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Null-conditional so that destroying a view whose ViewCreated never ran does not
            // throw.
            mPresentAndRefreshListenerToken?.Dispose();
            mServiceResponseStatusToken?.Dispose();
        }

        /* Receiver generic Callbacks */

        private void OnReceiverPresentMessage(PresentAndRefreshAvailabilityWeekMessage message)
        {
            if (message == null) return;
            RaiseAvailabilityAdded(message.Year, message.Week);
        }

        /// <summary>
        /// async void because the messenger callback returns nothing; the messenger regains control
        /// at the first await.
        /// </summary>
        private async void OnServiceStatusResponse(MvxServiceResponseStatusMessage message)
        {
            if (message == null) return;
            await HandleErrorServiceResponse(message.ServiceResponseStatus);
        }

        /* Commands */

        public IMvxAsyncCommand<WeekInfo> RequestAvailabilityInWeekCommand =>
            mRequestNewAvailabilityInWeekCommand ??=
                new MvxAsyncCommand<WeekInfo>(async wi =>
                {
                    await ExecuteRequestAvailabilityInWeekCommand(wi);
                });

        /// <summary>
        /// Day-level variant of the week request: it opens the request screen at the tapped day's
        /// date rather than the week's first day.
        /// </summary>
        public IMvxAsyncCommand<AvailabilityDay> RequestAvailabilityForDayCommand =>
            mRequestNewAvailabilityForDayCommand ??=
                new MvxAsyncCommand<AvailabilityDay>(async ad =>
                {
                    await ExecuteRequestAvailabilityForDayCommand(ad);
                });

        public IMvxAsyncCommand<AvailabilityDay> CloseDayDialogCommand =>
            mCloseDayDialogCommand ??=
                new MvxAsyncCommand<AvailabilityDay>(async ad =>
                {
                    // Closing the day dialog needs no work here; the task completes at once.
                    await ExecuteCloseDayDialogCommand(ad);
                });

        public IMvxAsyncCommand<WeekInfo> ShowCurrentWeekCommand =>
            mShowCurrentWeekCommand ??=
                new MvxAsyncCommand<WeekInfo>(async wi =>
                {
                    await ExecuteShowCurrentWeekCommand(wi);
                });

        public IMvxAsyncCommand<bool> ButtonLayoutToggledCommand =>
            mButtonLayoutToggledCommand ??=
                new MvxAsyncCommand<bool>(async b =>
                {
                    // The expanded flag is passed through but not used by the callback.
                    await ExecuteButtonLayoutToggledCommand(b);
                });

        public IMvxAsyncCommand NextWeekClickedCommand =>
            mNextWeekClickedCommand ??=
                new MvxAsyncCommand(async () =>
                {
                    // Next and previous only record analytics; this view model holds no current
                    // week, so the week itself is not changed here.
                    await ExecuteNextWeekClickedCommand();
                });

        public IMvxAsyncCommand PreviousWeekClickedCommand =>
            mPreviousWeekClickedCommand ??=
                new MvxAsyncCommand(async () =>
                {
                    await ExecutePreviousWeekClickedCommand();
                });

        public IMvxAsyncCommand<AvailabilityDay> AvailabilityDayClickedCommand =>
            mAvailabilityDayClickedCommand ??=
                new MvxAsyncCommand<AvailabilityDay>(async ad =>
                {
                    await ExecuteAvailabilityDayClickedCommand(ad);
                });

        // Commands Callbacks
        private async Task ExecuteRequestAvailabilityInWeekCommand(WeekInfo weekInfo)
        {
            // The analytics event is sent before navigation, so it is recorded even if navigation
            // fails.
            SendAnalytics(ViewModels.Availability.AnalyticsEvents.event_tap_to_new_availability_request);

            // Turns the year and week number into the first day of that week, so the request
            // screen starts at that week's beginning rather than at today.
            var weekStart = MileFen.Core.Extensions.DateTimeExtensions.GetFirstDayOfWeek(weekInfo.Year, weekInfo.Week);
            await NavigationService.Navigate<AvailabilityRequestViewModel, AvailabilityRequestParameters>(
                new AvailabilityRequestParameters(weekStart));
        }

        private async Task ExecuteRequestAvailabilityForDayCommand(AvailabilityDay day)
        {
            // Uses the day's DtDate directly; a null day would throw here.
            await NavigationService.Navigate<AvailabilityRequestViewModel, AvailabilityRequestParameters>(
                new AvailabilityRequestParameters(day.DtDate));
        }

        private Task ExecuteCloseDayDialogCommand(AvailabilityDay day) => Task.CompletedTask;

        private Task ExecuteShowCurrentWeekCommand(WeekInfo weekInfo)
        {
            // Only records analytics; the WeekInfo parameter is not read.
            SendAnalytics(ViewModels.Availability.AnalyticsEvents.event_show_current_week);

            return Task.CompletedTask;
        }

        private Task ExecuteButtonLayoutToggledCommand(bool expanded) => Task.CompletedTask;

        private Task ExecuteNextWeekClickedCommand()
        {
            SendAnalytics(ViewModels.Availability.AnalyticsEvents.event_tap_to_next_week);

            return Task.CompletedTask;
        }

        private Task ExecutePreviousWeekClickedCommand()
        {
            SendAnalytics(ViewModels.Availability.AnalyticsEvents.event_tap_to_previous_week);

            return Task.CompletedTask;
        }

        private Task ExecuteAvailabilityDayClickedCommand(AvailabilityDay day)
        {
            // Only records analytics; showing the day's details is not handled in this view model.
            SendAnalytics(ViewModels.Availability.AnalyticsEvents.event_view_availability_detail);

            return Task.CompletedTask;
        }
        
        private async Task ExecuteOpenAvailabilityExtraExplanationViewModelCommandAsync()
        {
            await NavigationService.Navigate<AvailabilityExtraExplanationViewModel>();
        }

        /* Translated properties */

        private string mNewRequestOptionText = string.Empty;
        /// <summary>
        /// Setters are private and raise PropertyChanged, so bound views update when
        /// LoadTranslations assigns new text.
        /// </summary>
        public string NewRequestOptionText
        {
            get { return mNewRequestOptionText; }
            private set
            {
                mNewRequestOptionText = value;
                RaisePropertyChanged(() => NewRequestOptionText);
            }
        }
        
        private string mShowCurrentOptionWeekText = string.Empty;
        /// <summary>
        /// Backed by mShowCurrentOptionWeekText, despite the different property name.
        /// </summary>
        public string CurrentWeekOptionText
        {
            get { return mShowCurrentOptionWeekText; }
            private set
            {
                mShowCurrentOptionWeekText = value;
                RaisePropertyChanged(() => CurrentWeekOptionText);
            }
        }

        private string mNoAvailabiltiesOnDayMessage = string.Empty;
        /// <summary>
        /// Text shown when a day has no availability intervals.
        /// </summary>
        public string NoAvailabitiesForDayText
        {
            get { return mNoAvailabiltiesOnDayMessage; }
            private set
            {
                mNoAvailabiltiesOnDayMessage = value;
                RaisePropertyChanged(() => NoAvailabitiesForDayText);
            }
        }

        /* Language changed */
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            // The newLanguage argument is not used; all texts are simply formatted again through
            // Text.
            LoadTranslations();
        }

        public void LoadTranslations()
        {
            // Each assignment raises PropertyChanged, so views see three separate notifications.
            CurrentWeekOptionText = Text.Format(Messages.Messages.availability_options_currentweek_message, TextType.Default);
            NewRequestOptionText = Text.Format(Messages.Messages.availability_options_requestavailability_message, TextType.Default);
            NoAvailabitiesForDayText = Text.Format(Messages.Messages.availability_day_nointervals_message, TextType.Default);
        }
    }
}
