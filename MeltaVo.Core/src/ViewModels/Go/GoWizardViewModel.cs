/*
 * Drives a six-step registration wizard by loading one sub view model per step, keeping them in a
 * fixed order and reacting to messenger messages the steps publish to move forward, move back or
 * replace the shared GoFormData. When the first step finishes without form data, registration
 * metadata is fetched and the postal-code step is opened. After the step at index 2, job
 * availability is validated; the outcome decides whether to continue, open a no-jobs popup or
 * return to the postal-code step with an error. Closing sends a click analytics event labelled
 * with the user's account kind and then either navigates home or closes the wizard. Form data, the
 * close flag and the position survive a bundle save and reload.
 */
using MvvmCross.IoC;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go.GoWizardJobsPopups;
using MeltaVo.Core.ViewModels.Go.Wizard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Models;
using ValidateAvailabilityStatus = MeltaVo.Core.Code.Go.Common.ValidateAvailabilityStatus;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.ViewModels.Go
{
    /// <summary>
    /// Implements IMvxViewModel&lt;bool&gt;, so the navigation parameter is the bool given to
    /// Prepare.
    /// </summary>
    public class GoWizardViewModel : BaseWizardPresentingViewModel, IMvxViewModel<bool>
    {
        /// <summary>
        /// The four analytics constants are joined in Close into the key
        /// "gowizard.button.close.click".
        /// </summary>
        public const string AnalyticsComponentName = "gowizard";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalityClose = "close";
        private const string AnalyticsLabelLightAccount = "light_account";
        private const string AnalyticsLabelFullAccount = "full_account";
        /// <summary>
        /// Tokens for the four messenger subscriptions opened in SubscribeToMessages; each is
        /// non-null only while its subscription is open.
        /// </summary>
        private MvxSubscriptionToken _finishToken;
        private MvxSubscriptionToken _previousToken;
        private MvxSubscriptionToken _goFormDataChangedToken;
        private MvxSubscriptionToken _continueWithFlowToken;

        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override string ScreenTitle
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Shared form state, replaced by GoFormDataChangedMessage, by metadata loading and by
        /// availability validation. GoToNextPage treats null as "metadata not yet loaded".
        /// </summary>
        public GoFormData GoFormData { get; set; }

        /// <summary>
        /// Step instances in wizard order; list indexes are the positions used by _currentPosition
        /// and UpdateMetaDataForSubViewModelWithIndex.
        /// </summary>
        private List<IMvxWizardSubViewModel> _subViewModels;

        /// <summary>
        /// Guards against subscribing twice when ViewCreated runs more than once before
        /// ViewDestroy.
        /// </summary>
        private bool _subscribedForMessages;

        /// <summary>
        /// Chooses in Close between a clean navigation to home (true) and closing only this view
        /// model (false).
        /// </summary>
        private bool _shouldGoToHomeOnClose;

        private int _currentPosition;
        /// <summary>
        /// Analytics label sent with the close event; it stays empty for anonymous users and while
        /// the role lookup has not finished.
        /// </summary>
        private string userRole = string.Empty;

        private bool _isLoaderVisible;
        public bool IsLoaderVisible
        {
            get { return _isLoaderVisible; }

            set
            {
                SetProperty(ref _isLoaderVisible, value);
            }
        }

        /// <summary>
        /// Stores the navigation parameter; ReloadFromBundle can later overwrite it from saved
        /// state.
        /// </summary>
        public void Prepare(bool shouldGoToHomeOnClose)
        {
            _shouldGoToHomeOnClose = shouldGoToHomeOnClose;
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
            SubscribeToMessages();
            // Not awaited, so userRole may still be empty if Close runs before the role lookup
            // completes.
            GetUserRoleAsync();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Unsubscribing here also resets the guard flag, so a later ViewCreated subscribes
            // again.
            UnSubscribeFromMessages();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // Only the step that is showing supplies the form data to save, because each step
            // holds its own GoFormData copy while the user edits it.
            GoFormData goFormDataForSaving = null;
            IMvxWizardSubViewModel currentSubViewModel = _subViewModels[CurrentPosition];
            var subViewModelType = currentSubViewModel.GetType();

            // Step one produces no form data, so the method returns early; the close flag and the
            // position are then not written either.
            if (subViewModelType == typeof(GoWizardStepOneSubViewModel))
            {
                //_goFormData is not needed to be saved
                return;
            }
            else if (subViewModelType == typeof(GoWizardStepTwoSubViewModel))
            {
                GoWizardStepTwoSubViewModel goWizardStepTwoSubViewModel = (GoWizardStepTwoSubViewModel)currentSubViewModel;
                goFormDataForSaving = goWizardStepTwoSubViewModel.GoFormData;
            }
            else if (subViewModelType == typeof(GoWizardStepThreeSubViewModel))
            {
                GoWizardStepThreeSubViewModel goWizardStepThreeSubViewModel = (GoWizardStepThreeSubViewModel)currentSubViewModel;
                goFormDataForSaving = goWizardStepThreeSubViewModel.GoFormData;
            }
            else if (subViewModelType == typeof(GoWizardStepFourSubViewModel))
            {
                GoWizardStepFourSubViewModel goWizardStepFourSubViewModel = (GoWizardStepFourSubViewModel)currentSubViewModel;
                goFormDataForSaving = goWizardStepFourSubViewModel.GoFormData;
            }
            else if (subViewModelType == typeof(GoWizardStepFiveSubViewModel))
            {
                GoWizardStepFiveSubViewModel goWizardStepFiveSubViewModel = (GoWizardStepFiveSubViewModel)currentSubViewModel;
                goFormDataForSaving = goWizardStepFiveSubViewModel.GoFormData;
            }
            else if (subViewModelType == typeof(GoWizardStepTwoPostalCodeSubViewModel))
            {
                GoWizardStepTwoPostalCodeSubViewModel goWizardStepTwoPostalCodeSubViewModel = (GoWizardStepTwoPostalCodeSubViewModel)currentSubViewModel;
                goFormDataForSaving = goWizardStepTwoPostalCodeSubViewModel.GoFormData;
            }

            // If no branch matched or the step's data is null, the form data key is not written,
            // and ReloadFromBundle leaves GoFormData as it was.
            if (goFormDataForSaving != null)
            {
                // Keys come from nameof, so renaming GoFormData, _shouldGoToHomeOnClose or
                // _currentPosition changes the keys, and state saved under the old names is no
                // longer read back.
                bundle.Data[nameof(GoFormData)] = JsonConverter?.SerializeObject(goFormDataForSaving);
            }

            bundle.Data[nameof(_shouldGoToHomeOnClose)] = _shouldGoToHomeOnClose.ToString();
            bundle.Data[nameof(_currentPosition)] = _currentPosition.ToString();
        }

        /// <summary>
        /// Each value is restored only when its key exists and its text is non-empty; otherwise the
        /// current value stays.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            if (state.Data.ContainsKey(nameof(GoFormData)))
            {
                string goFormDataText = state.Data[nameof(GoFormData)];
                if (!string.IsNullOrEmpty(goFormDataText))
                {
                    // Restores the shared form data only; the step view models are not updated
                    // here.
                    GoFormData = JsonConverter?.DeserializeObject<GoFormData>(goFormDataText);
                }
            }

            if (state.Data.ContainsKey(nameof(_shouldGoToHomeOnClose)))
            {
                string shouldGoToHomeOnCloseText = state.Data[nameof(_shouldGoToHomeOnClose)];
                if (!string.IsNullOrEmpty(shouldGoToHomeOnCloseText))
                {
                    _shouldGoToHomeOnClose = BooleanUtils.ParseBool(shouldGoToHomeOnCloseText);
                }
            }

            if (state.Data.ContainsKey(nameof(_currentPosition)))
            {
                string currentPositionText = state.Data[nameof(_currentPosition)];
                if (!string.IsNullOrEmpty(currentPositionText))
                {
                    // For example the text "3" restores position 3, which is the index of the
                    // step-three sub view model.
                    _currentPosition = NumberUtils.ParseInt(currentPositionText);
                }
            }
        }

        /// <summary>
        /// On UI update it is needed to update sub viewModel in main viewModel (so it can be reused later)
        /// </summary>
        /// <param name="currentViewModel">Current sub viewModel which ui was updated</param>
        public void UpdateSubViewModel(IMvxWizardSubViewModel currentViewModel)
        {
            // Either argument being null makes this a no-op, including when it is called before
            // InitWizardViewModels has built the list.
            if (currentViewModel == null || _subViewModels == null) return;
            for (int i = 0; i < _subViewModels.Count; i++)
            {
                // Matching is by runtime type, so the new instance replaces the stored one of the
                // same step; each type appears once in the list.
                if (_subViewModels[i].GetType() == currentViewModel.GetType())
                {
                    _subViewModels[i] = currentViewModel;
                }
            }
        }

        protected override Task<List<IMvxWizardSubViewModel>> InitWizardViewModels()
        {
            // Runs on a thread-pool thread; _subViewModels is assigned there, so readers such as
            // GetScreenNameForIndex may see null until this completes.
            return Task.Run(() =>
            {
                _subViewModels = new List<IMvxWizardSubViewModel>();

                IMvxViewModelLoader viewModelLoader = DependencyUtils.Resolve<IMvxViewModelLoader>();

                GoWizardStepOneSubViewModel goWizardStepOneSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepOneSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepOneSubViewModel;
                // Sets Parent to this wizard's runtime type; the finish and go-back handlers
                // ignore messages whose GetParent() is not exactly typeof(GoWizardViewModel).
                goWizardStepOneSubViewModel.Parent = GetType();

                GoWizardStepTwoPostalCodeSubViewModel goWizardStepTwoPostalCodeSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepTwoPostalCodeSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepTwoPostalCodeSubViewModel;
                goWizardStepTwoPostalCodeSubViewModel.Parent = GetType();

                GoWizardStepTwoSubViewModel goWizardStepTwoSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepTwoSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepTwoSubViewModel;
                goWizardStepTwoSubViewModel.Parent = GetType();

                GoWizardStepThreeSubViewModel goWizardStepThreeSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepThreeSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepThreeSubViewModel;
                goWizardStepThreeSubViewModel.Parent = GetType();

                GoWizardStepFourSubViewModel goWizardStepFourSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepFourSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepFourSubViewModel;
                goWizardStepFourSubViewModel.Parent = GetType();

                GoWizardStepFiveSubViewModel goWizardStepFiveSubViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest<GoWizardStepFiveSubViewModel>.GetDefaultRequest(), null, null) as GoWizardStepFiveSubViewModel;
                goWizardStepFiveSubViewModel.Parent = GetType();

                //It is important to keep the order of the steps here!
                _subViewModels.Add(goWizardStepOneSubViewModel);
                // The positions matter: index 1 (postal code) is opened after metadata loads,
                // index 2 (step two) triggers the availability check, and the last index closes
                // the wizard.
                _subViewModels.Add(goWizardStepTwoPostalCodeSubViewModel);
                _subViewModels.Add(goWizardStepTwoSubViewModel);
                _subViewModels.Add(goWizardStepThreeSubViewModel);
                _subViewModels.Add(goWizardStepFourSubViewModel);
                _subViewModels.Add(goWizardStepFiveSubViewModel);

                return _subViewModels;
            });
        }

        /// <summary>
        /// Each message type gets its own token so UnSubscribeFromMessages can release them one by
        /// one.
        /// </summary>
        public void SubscribeToMessages()
        {
            if (!_subscribedForMessages)
            {
                // If no messenger resolves, the token stays null, yet the flag is still set, so no
                // further attempt is made until UnSubscribeFromMessages resets it.
                _finishToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelFinishedMessage>(OnReceivedFinishMessage);
                _previousToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<SubViewModelGoBackMessage>(OnReceivedGoBackMessage);
                _goFormDataChangedToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<GoFormDataChangedMessage>(OnFormDataChangedFromInSubViewModel);
                _continueWithFlowToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<ContinueFlowRequestedFromDialogMessage>(OnRequestToContinueWithFlowReceived);
                _subscribedForMessages = true;
            }
        }

        /// <summary>
        /// Null tokens are skipped, so this is harmless when subscribing never happened or already
        /// ran.
        /// </summary>
        private void UnSubscribeFromMessages()
        {
            if (_finishToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelFinishedMessage>(_finishToken);
                _finishToken.Dispose();
            }

            if (_previousToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<SubViewModelGoBackMessage>(_previousToken);
                _previousToken.Dispose();
            }

            if (_goFormDataChangedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<GoFormDataChangedMessage>(_goFormDataChangedToken);
                _goFormDataChangedToken.Dispose();
            }

            if (_continueWithFlowToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<ContinueFlowRequestedFromDialogMessage>(_continueWithFlowToken);
                _continueWithFlowToken.Dispose();
            }
            _subscribedForMessages = false;
        }

        /// <summary>
        /// Maps the current user's roles to the close-event label; the first matching rule wins.
        /// </summary>
        private async void GetUserRoleAsync()
        {
            IUserService _userService = DependencyUtils.Resolve<IUserService>();

            List<UserRole> _userRoles = await _userService?.GetCurrentUserRolesAsync();

            if (_userRoles != null)
            {
                // Anonymous takes priority, so a list holding Anonymous, Employee and Iplan still
                // yields an empty label.
                if (_userRoles.Contains(UserRole.Anonymous))
                {
                    userRole = string.Empty;
                }
                else if (_userRoles.Contains(UserRole.Employee) && _userRoles.Contains(UserRole.Iplan))
                {
                    userRole = AnalyticsLabelFullAccount;
                }
                else
                {
                    userRole = AnalyticsLabelLightAccount;
                }
            }
        }

        /// <summary>
        /// Converts a zero-based index into progress text; with six steps, index 0 passes 1 and 6
        /// to the text lookup, and a null list passes 0 as the total.
        /// </summary>
        public string GetScreenNameForIndex(int index)
        {
            return Text.Get("go.wizard.steps.progress.text", Code.Common.Services.Text.TextType.Default, index + 1, _subViewModels == null ? 0 : _subViewModels.Count);
        }

        /// <summary>
        /// Keeps the wizard's GoFormData in line with edits made inside a step, so later steps
        /// receive the latest data through UpdateMetaData.
        /// </summary>
        private void OnFormDataChangedFromInSubViewModel(GoFormDataChangedMessage message)
        {
            if (message == null) return;
            GoFormData = message.UpdatedFormData;
        }

        private async void OnReceivedFinishMessage(SubViewModelFinishedMessage msg)
        {
            if (msg == null || msg.GetParent() != typeof(GoWizardViewModel)) return;
            // Resolves the position of the step that sent the message, which decides whether to
            // advance.
            int wizardPosition = WizardPosition(msg.Sender);

            //Protection from multiple subviewmodels pushing at same time
            if (CurrentPosition > wizardPosition)
            {
                return;
            }

            _currentPosition = wizardPosition;

            // Finishing the last step ends the wizard through Close, which also sends the
            // analytics event.
            if (_currentPosition == StepCount - 1)
            {
                Close();
            }
            else
            {
                await GoToNextPage(_currentPosition);
            }
        }

        private void OnReceivedGoBackMessage(SubViewModelGoBackMessage msg)
        {
            if (msg == null || msg.GetParent() != typeof(GoWizardViewModel)) return;
            // Going back from position 0 is ignored because there is no earlier step.
            if (CurrentPosition <= 0) return;
            // The previous step gets the current GoFormData before it is shown again.
            UpdateMetaDataForSubViewModelWithIndex(CurrentPosition - 1);
            Previous();
        }

        /// <summary>
        /// Published from the job popups to continue after a partial-availability warning; unlike
        /// the finish and go-back handlers it has no parent check.
        /// </summary>
        private void OnRequestToContinueWithFlowReceived(ContinueFlowRequestedFromDialogMessage obj)
        {
            UpdateMetaDataForSubViewModelWithIndex(_currentPosition + 1);
            Proceed();
        }

        public async void Close()
        {
            //Build analytics key from class name, control type, functionality and action type.
            //Use '.' separators between items.
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityClose, AnalyticsActionTypeClick);

            // The label override carries the account kind computed in GetUserRoleAsync.
            AnalyticsService.Send(
                analyticsKey,
                overrideDictionary: new AnalyticsOverrideDictionary()
                {
                    { "override.label", userRole }
                }
            );

            if (_shouldGoToHomeOnClose)
            {
                await NavigationService.CleanNavigate<HomeSubViewModel>();
            }
            else
            {
                // The navigation service is cast to IMvxNavigationService to call its Close
                // overload for this view model.
                await ((IMvxNavigationService)NavigationService).Close(this);
            }

        }

        /// <summary>
        /// Three paths: no form data loads metadata, position 2 validates job availability, and any
        /// other position feeds the next step and moves on.
        /// </summary>
        private async Task GoToNextPage(int currentPosition)
        {
            if (GoFormData == null)
            {
                // Metadata loading ends in HandleGetMetadataSuccess, which opens index 1 rather
                // than currentPosition + 1.
                await GetMetaDataFromService();
            }
            else
            {
                // Index 2 is GoWizardStepTwoSubViewModel; the next page opens from
                // HandleValidateAvailabilitySuccess, not from here.
                if (currentPosition == 2) //Should check jobs after step 2
                {
                    // The loader is hidden again by the success and error callbacks.
                    IsLoaderVisible = true;
                    await GoRegistrationService.ValidateAvailability(GoFormData, HandleValidateAvailabilitySuccess, HandleServiceError);
                }
                else
                {
                    UpdateMetaDataForSubViewModelWithIndex(currentPosition + 1);
                    Proceed();
                }
            }
        }

        private async Task GetMetaDataFromService()
        {
            IsLoaderVisible = true;
            await GoRegistrationService.GetRegistrationMetadata(HandleGetMetadataSuccess, HandleServiceError);
        }

        /// <summary>
        /// Passes the shared GoFormData to the step at the given index before it is shown. Index 0
        /// (step one) has no branch and is left untouched, and the index must lie within the list.
        /// </summary>
        private void UpdateMetaDataForSubViewModelWithIndex(int viewModelIndexToOpen)
        {
            IMvxWizardSubViewModel currentSubViewModel = _subViewModels[viewModelIndexToOpen];
            var subViewModelType = currentSubViewModel.GetType();

            if (subViewModelType == typeof(GoWizardStepTwoSubViewModel))
            {
                GoWizardStepTwoSubViewModel goWizardStepTwoSubViewModel = (GoWizardStepTwoSubViewModel)currentSubViewModel;
                goWizardStepTwoSubViewModel.UpdateMetaData(GoFormData);
            }
            else if (subViewModelType == typeof(GoWizardStepThreeSubViewModel))
            {
                GoWizardStepThreeSubViewModel goWizardStepThreeSubViewModel = (GoWizardStepThreeSubViewModel)currentSubViewModel;
                goWizardStepThreeSubViewModel.UpdateMetaData(GoFormData);
            }
            else if (subViewModelType == typeof(GoWizardStepFourSubViewModel))
            {
                GoWizardStepFourSubViewModel goWizardStepFourSubViewModel = (GoWizardStepFourSubViewModel)currentSubViewModel;
                goWizardStepFourSubViewModel.UpdateMetaData(GoFormData);
            }
            else if (subViewModelType == typeof(GoWizardStepFiveSubViewModel))
            {
                GoWizardStepFiveSubViewModel goWizardStepFiveSubViewModel = (GoWizardStepFiveSubViewModel)currentSubViewModel;
                goWizardStepFiveSubViewModel.UpdateMetaData(GoFormData);
            }
            else if (subViewModelType == typeof(GoWizardStepTwoPostalCodeSubViewModel))
            {
                GoWizardStepTwoPostalCodeSubViewModel goWizardStepTwoPostalCodeSubViewModel = (GoWizardStepTwoPostalCodeSubViewModel)currentSubViewModel;
                goWizardStepTwoPostalCodeSubViewModel.UpdateMetaData(GoFormData);
            }
        }

        /// <summary>
        /// Completes the metadata request begun in GetMetaDataFromService: stores the returned data
        /// and opens the postal-code step at index 1.
        /// </summary>
        private Task HandleGetMetadataSuccess(GoFormData formData)
        {
            IsLoaderVisible = false;
            GoFormData = formData;
            UpdateMetaDataForSubViewModelWithIndex(1);
            Proceed();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the loader first so the error handling is not shown under a spinner.
        /// </summary>
        private async Task HandleServiceError(ServiceStatus serviceStatus)
        {
            IsLoaderVisible = false;
            await HandleErrorServiceResponse(serviceStatus);
        }

        /// <summary>
        /// Any status other than the three handled leaves the wizard where it is, with only the
        /// loader hidden.
        /// </summary>
        private async Task HandleValidateAvailabilitySuccess(ValidateAvailabilityStatus validateAvailabilityStatus, GoFormData goFormData)
        {
            IsLoaderVisible = false;

            if (validateAvailabilityStatus == ValidateAvailabilityStatus.Success)               //Available (or partially available) jobs
            {
                // Only a successful check replaces GoFormData, because the returned data carries
                // each job's availability that the next method counts.
                GoFormData = goFormData;
                await OpenNextPageAfterJobsAvailabilityCheck();
            }
            else if (validateAvailabilityStatus == ValidateAvailabilityStatus.InvalidPostalCode)    //Invalid postal code (should go back to first screen)
            {
                ShowInvalidPostalCodeError();
            }
            else if (validateAvailabilityStatus == ValidateAvailabilityStatus.Error)                   //Error
            {
                await HandleErrorServiceResponse(ServiceStatus.Error);
            }
        }

        /// <summary>
        /// Counts selected jobs and, among them, the unavailable ones, then chooses between
        /// proceeding, a no-jobs popup and a partial-jobs popup.
        /// </summary>
        private async Task OpenNextPageAfterJobsAvailabilityCheck()
        {
            int unAvailableJobsCount = 0;
            int selectedJobs = 0;

            foreach (GoJobOption jobOption in GoFormData.JobOptions)
            {
                if (jobOption.Selected)
                {
                    selectedJobs++;

                    if (!jobOption.IsAvailable)
                    {
                        unAvailableJobsCount++;
                    }
                }
            }

            // Also true when no job is selected (0 of 0), so that case proceeds rather than
            // opening a popup.
            if (unAvailableJobsCount == 0) //Single or multiple jobs are available, none of the selected jobs are unavailable
            {
                UpdateMetaDataForSubViewModelWithIndex(_currentPosition + 1);
                Proceed();
            }
            else if (unAvailableJobsCount == selectedJobs) //Single or multiple jobs are unavailable, none of the selected jobs are available
            {
                var navInfo = new GoWizardNoJobPopUpNavigationInfo(GoFormData, GoWizardJobAvailableType.NoJobs);

                // The popup gets the current form data; it can later publish
                // ContinueFlowRequestedFromDialogMessage to resume the flow.
                await NavigationService.Navigate<GoWizardNoJobsPopUpViewModel, GoWizardNoJobPopUpNavigationInfo>(navInfo, cancellationToken: default);
            }
            else //Multiple jobs are selected and some of the jobs are unavailable and some are not
            {
                var navInfo = new GoWizardNoJobPopUpNavigationInfo(GoFormData, GoWizardJobAvailableType.PartiallyJobs);

                await NavigationService.Navigate<GoWizardNoJobsPopUpViewModel, GoWizardNoJobPopUpNavigationInfo>(navInfo, cancellationToken: default);
            }
        }

        /// <summary>
        /// Called after validation at position 2, so stepping back one lands on the postal-code
        /// step at index 1, which is then told to show its error.
        /// </summary>
        private void ShowInvalidPostalCodeError()
        {
            UpdateMetaDataForSubViewModelWithIndex(CurrentPosition - 1);
            Previous();

            // The step is found by type rather than by index, and the loop stops at the first
            // match.
            foreach (IMvxWizardSubViewModel vm in _subViewModels)
            {
                if (vm.GetType() == typeof(GoWizardStepTwoPostalCodeSubViewModel))
                {
                    GoWizardStepTwoPostalCodeSubViewModel goWizardStepTwoPostalCodeSubViewModel = (GoWizardStepTwoPostalCodeSubViewModel)vm;
                    goWizardStepTwoPostalCodeSubViewModel.ShowInvalidPostalCodeError();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Message with no payload beyond its sender; the wizard reacts by opening the step after
    /// _currentPosition.
    /// </summary>
    public class ContinueFlowRequestedFromDialogMessage : MvxMessage
    {
        public ContinueFlowRequestedFromDialogMessage(object sender) : base(sender)
        {
        }
    }
}
