/*
 * Drives the signup tab that asks whether the user wants flexible jobs, offering localized yes and
 * no options. Picking an option writes the answer into the shared
 * GoSignupTabBarViewModel.CurrentFormData and publishes a Next-button enable state over the
 * messenger. While the view is visible the tab listens for NextButtonClickedMessage. A press aimed
 * at this tab sends a yes on to the next step with an analytics event, and sends any other answer
 * to RejectedGoSignupViewModel. Subscription happens in ViewAppeared and is removed in
 * ViewDisappeared.
 */
using System.Threading.Tasks;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Core.Messages;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public class SearchingForJobsTabViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Static, so the analytics name is shared by all instances and read by both
        /// GetAnalyticsComponentName and the step event.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.SearchingForJobsTabGoRegistration;

        private readonly IMvxMessenger _mvxMessenger;
        private string _selectedOption;
        /// <summary>
        /// Kept in a field because the messenger's default subscriptions stay alive only while
        /// their token is referenced; null means not subscribed.
        /// </summary>
        private MvxSubscriptionToken _tokenNextButtonClicked;

        public string TitleText => TextService.Format(Core.Messages.Messages.go_registration_flexible_title, TextType.Title);
        public string BodyText => TextService.Format(Core.Messages.Messages.go_registration_flexible_body, TextType.Body, CompanyUtils.CompanyName);
        public string YesOptionText => TextService.Format(Core.Messages.Messages.go_registration_flexible_yes_label, TextType.Label);
        public string NoOptionText => TextService.Format(Core.Messages.Messages.go_registration_flexible_no_label, TextType.Label);
        /// <summary>
        /// Rebuilt from the current localized texts on every read, with the yes entry first and the
        /// no entry second.
        /// </summary>
        public MvxObservableCollection<string> Options
        {
            get
            {
                var values = new MvxObservableCollection<string>
                {
                    YesOptionText, NoOptionText
                };
                return values;
            }
        }
        public string SelectedOption
        {
            get { return _selectedOption; }
            // Each assignment, including a reload from the bundle, re-evaluates the Next button
            // and copies the answer into the shared form data.
            set
            {
                _selectedOption = value;
                RaisePropertyChanged(() => SelectedOption);
                UpdateNextButtonDisabledState();
            }
        }

        public SearchingForJobsTabViewModel(IMvxMessenger mvxMessenger)
        {
            _mvxMessenger = mvxMessenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(Options), Options);
            SaveStateToBundle(bundle, nameof(SelectedOption), SelectedOption);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            ReloadFromBundle(state, nameof(Options), Options);
            SelectedOption = ReloadFromBundle(state, nameof(SelectedOption), SelectedOption);
        }

        public override void TabAppeared()
        {
            base.TabAppeared();
            // Re-publishes the button state on each tab switch, so the shared Next button reflects
            // this tab's selection rather than the previous tab's.
            UpdateNextButtonDisabledState();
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
            // ??= keeps a second ViewAppeared from adding a duplicate handler that would process
            // each Next press twice.
            _tokenNextButtonClicked ??=
                _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);

            return Task.CompletedTask;
        }

        private Task UnsubscribeFromTabBarMessages()
        {
            if (_tokenNextButtonClicked != null)
            {
                _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
                // Cleared so that the next ViewAppeared subscribes again.
                _tokenNextButtonClicked = null;
            }

            return Task.CompletedTask;
        }

        private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
        {
            // Every subscribed tab receives each Next press, so only the tab whose type matches
            // reacts.
            if (message.ForTabType != GetType()) return;

            if (IsValidInput())
            {
                // Case-insensitive match against the localized yes label; any other non-empty
                // selection takes the rejection branch below.
                if (SelectedOption.ToLower().Equals(YesOptionText.ToLower()))
                {
                    SendAnalytics(AnalyticsEvents.event_go_signup_step_fit_check,
                        new Dictionary<string, object>()
                        {
                            { AnalyticsEvents.parameter_step_number, 3.ToString()},
                            { AnalyticsEvents.parameter_step_name, AnalyticsComponentName }
                        });
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
                }
                else
                {
                    // Still a NextStep move, but NavigateToType redirects it to the rejection
                    // screen.
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep)
                    {
                        NavigateToType = typeof(RejectedGoSignupViewModel)
                    });
                }
            }
        }
        
        private void UpdateNextButtonDisabledState()
        {
            // Without shared form data there is nowhere to store the answer, so Next stays
            // disabled and the method returns before dereferencing it.
            if (GoSignupTabBarViewModel.CurrentFormData == null)
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
                return;
            }
            
            if (string.IsNullOrEmpty(SelectedOption))
            {
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, true));
            }
            else
            {
                // A selection that matches neither label leaves UserWantsToDoFlexibleJobs
                // unchanged yet still enables Next.
                if (SelectedOption.ToLower().Equals(YesOptionText.ToLower()))
                {
                    GoSignupTabBarViewModel.CurrentFormData.UserWantsToDoFlexibleJobs = true;
                }
                else if (SelectedOption.ToLower().Equals(NoOptionText.ToLower()))
                {
                    GoSignupTabBarViewModel.CurrentFormData.UserWantsToDoFlexibleJobs = false;
                }
                _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, false));
            }
        }

        private bool IsValidInput()
        {
            return !string.IsNullOrEmpty(SelectedOption);
        }
    }
}
