/*
 * View model for the screen that waits out a Go registration period, showing a countdown. Prepare
 * loads the description text and builds a one-second repeating timer. Initialize fetches the
 * registration status, and each timer tick recomputes the countdown text from that status's expiry
 * date. The timer runs only while the view is visible: it starts in ViewAppeared, which also
 * publishes the header title to the main view model, and stops in ViewDisappeared. A language
 * change reloads the description through OnLanguageChanged.
 */
using System;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Plugins.Timers;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using System.Threading.Tasks;
using MvvmCross.IoC;
using IGoRegistrationService = MeltaVo.Core.Code.Go.Common.GoService.IGoRegistrationService;

namespace MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels
{
    [ForceViewModelBackCommand]
    public class GoWaitingSubViewModel : BaseViewModel
    {
        /// <summary>
        /// Returned by GetAnalyticsComponentName for analytics events.
        /// </summary>
        public const string AnalyticsComponentName = "waitingforjob";

        private const string TranslationKeyDescriptionText = "gojob.waiting.description.text";
        private string  _descriptionText;
        private string _timerText;
        /// <summary>
        /// Evaluated on every read, so the published title is in whatever language is current when
        /// the view appears.
        /// </summary>
        private string _headerTitle => TextService.Get("gojob.title.message", TextType.Title);
        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        [MvxInject]
        public IGoRegistrationService RegistrationService { get; set; }

        [MvxInject]
        public IMvxMessenger Messenger { get; set; }

        private MeltaVo.Core.Plugins.Timers.ITimer _timer;
        /// <summary>
        /// Null until Initialize has awaited the service, which means ticks before then leave
        /// TimerText unchanged.
        /// </summary>
        private GoRegistrationStatus _goRegistrationStatus;
    
        /// <summary>
        /// CreateTimer calls TimerFactory, so property injection must have happened before Prepare
        /// runs.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            LoadTranslations();
            CreateTimer();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            _goRegistrationStatus = await RegistrationService.GetRegistrationStatusAsync();

            // Sets the text once straight away so the countdown shows before the first one-second
            // tick.
            UpdateTimerText();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Start is called on every appearance, so a view that reappears resumes ticking from
            // the fetched status rather than a stale one.
            _timer?.Start();
            Messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();

            _timer?.Stop();
        }

        [MvxInject]
        public virtual ITimerFactory TimerFactory { get; set; }

        public string TimerText
        {
            get { return _timerText; }
            set
            {
                _timerText = value;
                RaisePropertyChanged(() => TimerText);
            }
        }

        public string DescriptionText
        {
            get { return _descriptionText; }
            private set
            {
                _descriptionText = value;
                RaisePropertyChanged(() => DescriptionText);
            }
        }

        public void LoadTranslations()
        {
            DescriptionText = TextService.Get(TranslationKeyDescriptionText);
        }

        /// <summary>
        /// The message content is not read; the description is simply fetched again in the
        /// now-current language.
        /// </summary>
        public void OnLanguageChanged (LanguageChangedMessage newLanguage)
        {
            LoadTranslations();
        }

        private void UpdateTimerText()
        {
            if(_goRegistrationStatus != null)
            {
                // The text is always derived from the fixed expiry date, not counted down locally,
                // so missed or late ticks cannot make it drift.
                TimerText = GoUtils.GetGoRegistrationTimerText(_goRegistrationStatus.WaitStatusExpireDate);
            }
        }

        /// <summary>
        /// Only acts when both messenger and token are non-null, and disposes the token after
        /// unsubscribing.
        /// </summary>
        private void Unsubscribe<T>(IMvxMessenger messenger, MvxSubscriptionToken token) where T : MvxMessage
        {
            if (messenger != null && token != null)
            {
                messenger.Unsubscribe<T>(token);
                token.Dispose();
            }
        }

        private void SubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            // Leaves the token null when no messenger can be resolved, which makes the later
            // unsubscribe a no-op.
            _languageChangeSubscriptionToken = messenger?.Subscribe<LanguageChangedMessage>(OnLanguageChanged);
        }

        private void UnsubscribeForLanguageChanges()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            Unsubscribe<LanguageChangedMessage>(messenger, _languageChangeSubscriptionToken);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        private void CreateTimer()
        {
            _timer = TimerFactory.Create();
            // One second, that is 1000 ms.
            _timer.SetInterval(TimeSpan.FromSeconds(1).TotalMilliseconds);
            // With AutoReset on, Elapsed fires every interval rather than once.
            _timer.AutoReset = true;
            _timer.Elapsed += Elapsed;
        }

        private void Elapsed(object sender, EventArgs e)
        {
            UpdateTimerText();
        }
    }
}
