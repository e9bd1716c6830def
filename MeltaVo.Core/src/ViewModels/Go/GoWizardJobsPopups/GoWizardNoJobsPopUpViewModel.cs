/*
 * Drives a popup shown in the Go registration wizard when some or all of the selected job options
 * are unavailable. Prepare takes the navigation info, stores the availability type and builds the
 * title and body from the selected job options, and Initialize then prefills the email from the
 * current user profile. On Next with the notify switch on, a valid email is written into the form
 * data and sent to the mail-list subscription service, whose success callback routes on. With the
 * switch off, the routing happens directly. No jobs leads to the rejected screen, while partial
 * availability deselects unavailable options and publishes messenger messages so the wizard
 * continues. The form data, availability type, email and switch state are saved to the bundle and
 * restored from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;

namespace MeltaVo.Core.ViewModels.Go.GoWizardJobsPopups
{
    public class GoWizardNoJobsPopUpViewModel : BaseViewModel, IMvxViewModel<GoWizardNoJobPopUpNavigationInfo>
    {
        /// <summary>
        /// Analytics keys join this with a control type, a functionality and an action using dots,
        /// for example gowizardnotavailablejobs.button.next.click or
        /// gowizardnotavailablejobs.switch.off.click.
        /// </summary>
        public const string AnalyticsComponentName = "gowizardnotavailablejobs";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeSwitch = "switch";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityNextStep = "next";
        private const string AnalyticsFunctionalityPreviousStep = "previous";
        private const string AnalyticsFunctionalityOn = "on";
        private const string AnalyticsFunctionalityOff = "off";
        private const string AnalyticsLabelNotJobsAvailable = "no_jobs_available";
        private const string AnalyticsLabelSomeJobsAvailable = "some_jobs_available";

        /// <summary>
        /// Holds the joined list of selected but unavailable job descriptions. Only
        /// SetNoJobsBodyText fills it, and OpenConfirmationPage later passes it to the rejected
        /// screen.
        /// </summary>
        private string _unavailableJobTypesText = string.Empty;
        /// <summary>
        /// Starts true, so the switch is on by default and Next requires a valid email until the
        /// user turns it off.
        /// </summary>
        private bool _notifyEmailChecked = true;
        
        private bool _isLoaderVisible;
        
        /// <summary>
        /// Copied from the navigation info in Prepare or restored from the bundle. It selects the
        /// title, the analytics label and the route after Next. Values other than NoJobs and
        /// PartiallyJobs take the partial branch in Prepare but match neither branch in
        /// ShowNextPage or ClosePage.
        /// </summary>
        private GoWizardJobAvailableType _goWizardJobAvailableType;
        
        public string EmailHintText => Text.Get("go.wizard.popup.email.hint.text", TextType.Default);
        public string EmailUpdateText => Text.Get("go.wizard.popup.no.job.email.notify.text", TextType.Default);
        public string NextText => Text.Get("go.wizard.popup.next.button.text", TextType.Default);
        public string PreviousText => Text.Get("go.wizard.popup.back.button.text", TextType.Default);

        /// <summary>
        /// These texts are looked up again on every read, not cached.
        /// </summary>
        private string _titleTextPartiallyJobs => Text.Get("go.wizard.popup.partially.job.title.text", TextType.Default);
        private string _titleTextNoJobs => Text.Get("go.wizard.popup.no.job.title.text", TextType.Default);
        private string _emailErrorText => Text.Get("go.wizard.popup.email.error.text", TextType.Default);
        
        public bool IsValid => true;
        
        /// <summary>
        /// Set to true while the mail-list subscription call runs; both subscription callbacks set
        /// it back to false.
        /// </summary>
        public bool IsLoaderVisible
        {
            get => _isLoaderVisible;
            set => SetProperty(ref _isLoaderVisible, value);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        public override string ScreenTitle => "Go Wizard No Jobs Pop Up";
        public IMvxAsyncCommand NextButtonCommand => new MvxAsyncCommand(ShowNextPage);
        public IMvxAsyncCommand BackButtonCommand => new MvxAsyncCommand(ClosePage);

        /// <summary>
        /// Set by the container through property injection. ShowNextPage uses it for the mail-list
        /// subscription.
        /// </summary>
        [MvxInject] public IGoRegistrationService GoRegistrationService { get; set; }

        private string _emailText;
        private string _bodyText;
        private string _titleText;
        private string _email;
        private GoFormData _formData;

        public string EmailErrorText
        {
            get { return _emailText; }
            set
            {
                _emailText = value;
                RaisePropertyChanged(() => EmailErrorText);
            }
        }

        public string BodyText
        {
            get { return _bodyText; }
            set
            {
                _bodyText = value;
                RaisePropertyChanged(() => BodyText);
            }
        }

        public string TitleText
        {
            get { return _titleText; }
            set
            {
                _titleText = value;
                RaisePropertyChanged(() => TitleText);
            }
        }

        /// <summary>
        /// Every assignment clears the email error, including the profile prefill and the bundle
        /// restore, so an earlier validation message disappears as soon as the text changes.
        /// </summary>
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                HideErrorMessage();
                RaisePropertyChanged(() => Email);
            }
        }

        /// <summary>
        /// Turning the switch off clears any email error, because the email is then not validated.
        /// Every assignment sends an on or off switch analytics event, including a restore from the
        /// bundle.
        /// </summary>
        public bool NotifyEmailChecked
        {
            get { return _notifyEmailChecked; }
            set
            {
                _notifyEmailChecked = value;
                if (!_notifyEmailChecked)
                {
                    HideErrorMessage();
                }

                SendAnalyticsForSwitchStateChange();
                
                RaisePropertyChanged(() => NotifyEmailChecked);
            }
        }
        
        public GoFormData GoFormData
        {
            get { return _formData; }
            set
            {
                _formData = value;
                RaisePropertyChanged(() => GoFormData);
            }
        }

        /// <summary>
        /// Receives the navigation info before Initialize runs. GoFormData and its JobOptions must
        /// be non-null, because both body-text helpers enumerate the options directly.
        /// </summary>
        public void Prepare(GoWizardNoJobPopUpNavigationInfo parameter)
        {
            GoFormData = parameter.GoFormData;

            _goWizardJobAvailableType = parameter.GoWizardJobAvailableType;
            
            // Any value other than NoJobs is handled here as partial availability.
            if (_goWizardJobAvailableType == GoWizardJobAvailableType.NoJobs)
            {
                TitleText = _titleTextNoJobs;
                
                SetNoJobsBodyText();
            }
            else
            {
                TitleText = _titleTextPartiallyJobs;      
                
                SetPartiallyJobsBodyText();
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A null profile email leaves Email untouched. Otherwise the prefill goes through the
            // setter and clears any error text.
            UserProfile profile = UserProfileService.CurrentUserProfile();

            if (profile.Email != null)
            {
                Email = profile.Email;
            }
        }

        /// <summary>
        /// The keys written here must match those read in ReloadFromBundle. GoFormData, the
        /// availability enum and the switch are stored as JSON. Email is stored as a raw string,
        /// and only when it is non-empty.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            if (GoFormData != null)
            {
                bundle.Data["GoFormData"] = JsonConvert.SerializeObject(GoFormData);
            }
            
            bundle.Data["_goWizardJobAvailableType"] = JsonConvert.SerializeObject(_goWizardJobAvailableType);

            if (!string.IsNullOrEmpty(Email))
            {
                bundle.Data["Email"] = Email;
            }

            bundle.Data["NotifyEmailChecked"] = JsonConvert.SerializeObject(NotifyEmailChecked);

            base.SaveStateToBundle(bundle);
        }

        /// <summary>
        /// Every key is optional; a missing or empty entry keeps the current value. Restored values
        /// go through the property setters, so they raise change notifications.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            if (state.Data.ContainsKey("GoFormData"))
            {
                string data = state.Data["GoFormData"];
                if (!string.IsNullOrEmpty(data))
                {
                    GoFormData = JsonConvert.DeserializeObject<GoFormData>(data);
                }
            }
            
            if (state.Data.ContainsKey("_goWizardJobAvailableType"))
            {
                string data = state.Data["_goWizardJobAvailableType"];
                if (!string.IsNullOrEmpty(data))
                {
                    _goWizardJobAvailableType = JsonConvert.DeserializeObject<GoWizardJobAvailableType>(data);
                }
            }

            if (state.Data.ContainsKey("Email"))
            {
                string email = state.Data["Email"];
                if (!string.IsNullOrEmpty(email))
                {
                    Email = email;
                }
            }

            if (state.Data.ContainsKey("NotifyEmailChecked"))
            {
                string notify = state.Data["NotifyEmailChecked"];
                if (!string.IsNullOrEmpty(notify))
                {
                    NotifyEmailChecked = JsonConvert.DeserializeObject<bool>(notify);
                }
            }
        }

        /// <summary>
        /// Sends the Next click analytics first, then either validates and subscribes the email or
        /// routes straight on. With the switch on and an invalid email, only the error text appears
        /// and nothing navigates.
        /// </summary>
        private async Task ShowNextPage()
        {
            // Produces gowizardnotavailablejobs.button.next.click, which the branch below labels
            // no_jobs_available or some_jobs_available.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityNextStep, AnalyticsActionTypeClick);

            if (_goWizardJobAvailableType == GoWizardJobAvailableType.NoJobs)
            {
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                    {
                        {"override.label", AnalyticsLabelNotJobsAvailable}
                    }
                );
            }
            else if (_goWizardJobAvailableType == GoWizardJobAvailableType.PartiallyJobs)
            {
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                    {
                        {"override.label", AnalyticsLabelSomeJobsAvailable}
                    }
                );
            }

            if (NotifyEmailChecked)
            {
                if (HasValidInput())
                {
                    IsLoaderVisible = true;
                    
                    // The email goes into the form data before the call, because the service
                    // receives the whole GoFormData object.
                    _formData.EmailForMailListSubscription = Email;
                    
                    // Routing continues in OnSubscribedSuccessfullyForMailUpdates or
                    // OnFailedToSubscribeForMailUpdates; nothing runs after this await.
                    await GoRegistrationService.SubscribeUserToMailList(GoFormData, 
                        OnSubscribedSuccessfullyForMailUpdates, OnFailedToSubscribeForMailUpdates);
                }
            }
            else
            {
                // If user doenst want to share email

                if (_goWizardJobAvailableType == GoWizardJobAvailableType.NoJobs)
                {
                    await OpenConfirmationPage();
                }
                else if (_goWizardJobAvailableType == GoWizardJobAvailableType.PartiallyJobs)
                {
                    // if user has some job options, then continue with registration flow
                    await ContinueWithRegistrationFlow();
                }
            }
        }

        /// <summary>
        /// Ends the wizard on the rejected screen. It awaits closing the popup, pauses 500 ms, then
        /// navigates with CleanNavigate to GoRejectedViewModel, passing the unavailable job text
        /// and the exit flow.
        /// </summary>
        private async Task OpenConfirmationPage()
        {
            await NavigationService.Close(this);

            await Task.Delay(500);

            // Reads the switch state at routing time. On picks the exit flow with the email wish,
            // which happens when this is reached after a successful subscription.
            GoRegistrationExitFlowType registrationExitFlowType = _notifyEmailChecked
                ? GoRegistrationExitFlowType.LackOfActiveJobsWithUserEmailWish
                : GoRegistrationExitFlowType.LackOfActiveJobs;

            await NavigationService
                .CleanNavigate<GoRejectedViewModel, GoWizardJobEmailNavigationInfo>(new GoWizardJobEmailNavigationInfo(_unavailableJobTypesText,
                    registrationExitFlowType));
        }

        /// <summary>
        /// Changes the form data by deselecting unavailable options, closes the popup and waits 500
        /// ms. It then publishes the updated form data, followed by a continue request. If Resolve
        /// returns null, both publishes are skipped.
        /// </summary>
        private async Task ContinueWithRegistrationFlow()
        {
            // update form data
            DeselectUnavailableJobOptions();
            
            await NavigationService.Close(this);

            await Task.Delay(500);
            
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new GoFormDataChangedMessage(this, _formData));
            
            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new ContinueFlowRequestedFromDialogMessage(this));
        }

        /// <summary>
        /// Builds the no-jobs body from the selected options that are unavailable, and keeps the
        /// joined text in _unavailableJobTypesText for the rejected screen.
        /// </summary>
        private void SetNoJobsBodyText()
        {
            
            List<GoJobOption> selectedJobOptions =  GoFormData.JobOptions.Where(x => x.Selected).ToList();
            
            List<GoJobOption> unavailableJobOptions =  selectedJobOptions.Where(x => !x.IsAvailable).ToList();
            
            _unavailableJobTypesText= GetCorrectJobDescriptionFormat(unavailableJobOptions);

            BodyText = Text.Get("go.wizard.popup.no.job.reminder.false.body.text", TextType.Default, _unavailableJobTypesText);
        }


        /// <summary>
        /// Passes two joined lists to the text lookup: the available selected descriptions first,
        /// then the unavailable ones.
        /// </summary>
        private void SetPartiallyJobsBodyText()
        {
            List<GoJobOption> selectedJobOptions =  GoFormData.JobOptions.Where(x => x.Selected).ToList();
            
            List<GoJobOption> availableJobOptions =  selectedJobOptions.Where(x => x.IsAvailable).ToList();
            
            List<GoJobOption> unavailableJobOptions =  selectedJobOptions.Where(x => !x.IsAvailable).ToList();

            BodyText = Text.Get("go.wizard.popup.partially.job.available.body.text", TextType.Default, GetCorrectJobDescriptionFormat(availableJobOptions),
                GetCorrectJobDescriptionFormat(unavailableJobOptions));
        }

        /// <summary>
        /// Joins descriptions into a readable list: middle items get a comma and the last gets the
        /// localized "and". A, B, C becomes "A, B and C", A, B becomes "A and B", and a single item
        /// is just its description. A null or empty list returns an empty string, since comparing
        /// with a null Count is false.
        /// </summary>
        private string GetCorrectJobDescriptionFormat(List<GoJobOption> jobs)
        {
            StringBuilder descriptionJobs = new StringBuilder();
            for (int i = 0; i < jobs?.Count; i++)
            {
                if (i != 0 && i < jobs.Count - 1)
                {
                    descriptionJobs.Append(", ");
                }
                else if (i != 0 && i == jobs.Count - 1)
                {
                    descriptionJobs.Append(" " + Text.Get("go.wizard.popup.and.text", TextType.Default) + " ");
                }

                descriptionJobs.Append(jobs[i].Description);
            }

            return descriptionJobs.ToString();
        }

        /// <summary>
        /// Sets the email error text when validation fails.
        /// </summary>
        private bool HasValidInput()
        {
            bool isValidEmail = ValidationUtils.IsValidEmail(Email);

            if (!isValidEmail)
            {
                ShowErrorMessage();
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Sends the previous-step click analytics with the same label rule as Next, then closes
        /// only the popup and leaves the form data unchanged.
        /// </summary>
        private async Task ClosePage()
        {
            
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityPreviousStep, AnalyticsActionTypeClick);

            if (_goWizardJobAvailableType == GoWizardJobAvailableType.NoJobs)
            {
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                    {
                        {"override.label", AnalyticsLabelNotJobsAvailable}
                    }
                );
            }
            else if (_goWizardJobAvailableType == GoWizardJobAvailableType.PartiallyJobs)
            {
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                    {
                        {"override.label", AnalyticsLabelSomeJobsAvailable}
                    }
                );
            }

            await NavigationService.Close(this);
        }
        
        private void ShowErrorMessage()
        {
            EmailErrorText = _emailErrorText;
        }

        private void HideErrorMessage()
        {
            EmailErrorText = string.Empty;
        }
        
        /// <summary>
        /// Runs after the backing field is set, so the event reports the new state.
        /// </summary>
        private void SendAnalyticsForSwitchStateChange()
        {
            if (NotifyEmailChecked)
            {
                AnalyticsService.Send(string.Join(".",
                    AnalyticsComponentName, AnalyticsControlTypeSwitch, AnalyticsFunctionalityOn, AnalyticsActionTypeClick));
            }
            else
            {
                AnalyticsService.Send(string.Join(".",
                    AnalyticsComponentName, AnalyticsControlTypeSwitch, AnalyticsFunctionalityOff, AnalyticsActionTypeClick));
            }
        }
        
        /// <summary>
        /// This step will be executed only when there are not available jobs or some of the jobs are available, but user shared email
        /// </summary>
        private async Task OnSubscribedSuccessfullyForMailUpdates()
        {
            // Hides the loader, then routes the same way as with the switch off. The switch is
            // still on here, so OpenConfirmationPage picks the email-wish exit flow.
            IsLoaderVisible = false;
            
            if (_goWizardJobAvailableType == GoWizardJobAvailableType.NoJobs)
            {
                await OpenConfirmationPage();
            }
            else if (_goWizardJobAvailableType == GoWizardJobAvailableType.PartiallyJobs)
            {
                await ContinueWithRegistrationFlow();
            }
        }

        /// <summary>
        /// Only unavailable options change; available ones keep their selection. A null option list
        /// leaves the form data as it is.
        /// </summary>
        private void DeselectUnavailableJobOptions()
        {
            if(_formData.JobOptions == null)
                return;
            
            foreach (GoJobOption jobOption in _formData.JobOptions)
            {
                if (!jobOption.IsAvailable)
                {
                    jobOption.Selected = false;
                }
            }
        }

        /// <summary>
        /// Hides the loader and passes the status to the base error handling. The popup is not
        /// closed, so the user can try again or turn the switch off.
        /// </summary>
        private async Task OnFailedToSubscribeForMailUpdates(ServiceStatus serviceStatus)
        {
            IsLoaderVisible = false;

            await HandleErrorServiceResponse(serviceStatus);
        }
    }
}
