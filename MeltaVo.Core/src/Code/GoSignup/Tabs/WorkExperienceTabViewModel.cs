/*
 * Drives the signup tab where the user describes experience and motivation for each selected job
 * option. On TabAppeared it copies experiences and the selected job options from the shared
 * GoSignupTabBarViewModel.CurrentFormData, then publishes whether Next should be disabled. Losing
 * focus on a motivation field re-checks the ten-character minimum for that option. Both that and
 * plain input changes refresh the Next state. A Next press aimed at this tab runs inside
 * LoaderTask, validates every option, writes JobOptions back into the shared form data and
 * publishes a NextStep navigation. The messenger subscription exists only between ViewAppeared and
 * ViewDisappeared.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Messages;
using MileFen.Core.Utils;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public class WorkExperienceTabViewModel : BaseTabViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.WorkExperienceTabGoRegistration;

        private readonly IMvxMessenger _mvxMessenger;
        #region Fields

        private List<GoExperience> _experiences;
        private MvxNotifyTask _loaderTask;
        private MvxSubscriptionToken _tokenNextButtonClicked;

        #endregion

        #region Properties

        public string TitleText => TextService.Format(Core.Messages.Messages.go_registration_profileEnrichment_title,
            TextType.Title);
        public string BodyText => TextService.Format(Core.Messages.Messages.go_registration_profileEnrichment_body,
            TextType.Body);

        public List<GoExperience> Experiences
        {
            get => _experiences;
            set
            {
                _experiences = value;
                RaisePropertyChanged("Experiences");
            }
        }
        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }
        /// <summary>
        /// Input changes only re-publish the Next state; they do not re-flag short motivations,
        /// which happens on focus loss.
        /// </summary>
        public IMvxAsyncCommand InputChangedCommand => MvxUtils.CreateAsyncCommand(UpdateNextButtonDisabledState);
        public IMvxAsyncCommand<GoJobOption> MultiLineInputFieldFocusLostCommand => new MvxAsyncCommand<GoJobOption>(ExecuteMultiLineInputFieldFocusLostCommand);

        /// <summary>
        /// Holds only the job options marked Selected in the shared form data; the same instance is
        /// kept and refilled with ReplaceWith.
        /// </summary>
        public MvxObservableCollection<GoJobOption> JobOptions { get; } = new();

        #endregion

        public WorkExperienceTabViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        #region Overrides

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override void TabAppeared()
        {
            base.TabAppeared();
            UpdateLocalData();
            // Runs after UpdateLocalData so the published state reflects the freshly copied
            // options.
            UpdateNextButtonDisabledState();
        }

        #endregion

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(Experiences), Experiences);
            SaveStateToBundle(bundle, nameof(JobOptions), JobOptions);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            Experiences = ReloadFromBundle(state, nameof(Experiences), Experiences);
            ReloadFromBundle(state, nameof(JobOptions), JobOptions);
        }

        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await SubscribeToTabBarMessages();
        }

        public override void ViewDisappeared()
        {
            UnsubscribeFromTabBarMessages();
            base.ViewDisappeared();
        }
        
        private Task SubscribeToTabBarMessages()
        {
            _tokenNextButtonClicked ??=
                _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            // Only react to Next presses addressed to this tab type.
            if (message.ForTabType != GetType()) return;

            // The work is synchronous and returns a completed task; wrapping it in MvxNotifyTask
            // and assigning LoaderTask raises a property change for the new task.
            LoaderTask = MvxNotifyTask.Create(() =>
            {
                // Short-circuit: when fields are incomplete, AreMotivationsValid does not run, so
                // that press does not refresh the motivation flags.
                if (AreAllFieldsFilled() && AreMotivationsValid())
                {
                    SendAnalytics(AnalyticsEvents.event_go_signup_step_work_exp_descr, 
                        new Dictionary<string, object>()
                        {
                            { AnalyticsEvents.parameter_step_number, 6.ToString() },
                            { AnalyticsEvents.parameter_step_name, AnalyticsComponentName }
                        });
                    
                    // Copied into a new list before navigating, so the shared form data holds its
                    // own list rather than this tab's observable collection.
                    GoSignupTabBarViewModel.CurrentFormData.JobOptions = JobOptions.ToList();
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
                }
                return Task.CompletedTask;
            });
        }

        private void UpdateLocalData()
        {
            // Each part is copied only when present, so missing shared data leaves the current
            // values untouched.
            if (GoSignupTabBarViewModel.CurrentFormData?.Experiences != null)
            {
                Experiences = GoSignupTabBarViewModel.CurrentFormData?.Experiences;
            }
            
            if (GoSignupTabBarViewModel.CurrentFormData?.JobOptions != null)
            {
                // Unselected options are filtered out; for example, three stored options with one
                // selected leave JobOptions with a single entry.
                JobOptions.ReplaceWith(GoSignupTabBarViewModel.CurrentFormData?.JobOptions?.Where(x => x.Selected).ToList());
            }
        }

        private Task ExecuteMultiLineInputFieldFocusLostCommand(GoJobOption goJobOptionFocusLost)
        {
            if (JobOptions is not null && goJobOptionFocusLost is not null)
            {
                foreach (var jobOption in JobOptions)
                {
                    // Only the option whose Code equals the one that lost focus gets its
                    // MotivationTooShort flag recomputed against the ten-character minimum.
                    if (jobOption.Code.Equals(goJobOptionFocusLost.Code))
                    {
                        jobOption.MotivationTooShort = jobOption.Motivation is null ||
                                                       jobOption.Motivation?.Length < 10;

                        if (jobOption.Motivation?.Length < 10)
                        {
                            jobOption.MotivationTooShort = true;
                        }
                        else
                        {
                            jobOption.MotivationTooShort = false;
                        }
                    }
                }
            }

            // Runs even when either argument is null, so the button state is refreshed after every
            // focus loss.
            UpdateNextButtonDisabledState();
            return Task.CompletedTask;
        }

        private void UpdateNextButtonDisabledState()
        {
            // Disabled is the inverse of completeness; this check reads the existing
            // MotivationTooShort flags without recomputing them.
            _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, !AreAllFieldsFilled()));
        }

        private bool AreAllFieldsFilled()
        {
            // An empty option list or missing shared form data means nothing can be submitted.
            if (JobOptions?.Count == 0 || GoSignupTabBarViewModel.CurrentFormData == null)
            {
                return false;
            }

            // Each option needs an experience code, a non-empty motivation and no too-short flag;
            // for example, two options where the second has no experience code return false.
            foreach (var jobOption in JobOptions)
            {
                if (string.IsNullOrEmpty(jobOption.SelectedExperienceCode))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(jobOption.Motivation) || jobOption.MotivationTooShort)
                {
                    return false;
                }
            }

            return true;
        }

        private bool AreMotivationsValid()
        {
            var valid = true;

            // No early exit: every option's flag is updated, so each short field can be marked,
            // not just the first.
            foreach (var jobOption in JobOptions)
            {
                // Ten characters is the minimum: a nine-character motivation is flagged, while a
                // ten-character one passes.
                if (string.IsNullOrEmpty(jobOption.Motivation) || jobOption.Motivation.Length < 10)
                {
                    jobOption.MotivationTooShort = true;
                    valid = false;
                }
                else
                {
                    jobOption.MotivationTooShort = false;
                }
            }

            return valid;
        }
    }
}
