/*
 * Drives the confirmation tab of the LBV admin onboarding flow, which shows the chosen
 * tax-reduction start date and a set of list items before the step is submitted. On every
 * appearance it reads shared static state on LBVTabBarViewModel, the date stored by the date
 * selection tab and one of three confirmation-page flags, to build the date label and switch the
 * list items on or off. The yes button submits the admin step through the onboarding service,
 * which answers through a success callback (Finish navigation or an error toast) or a failure
 * callback (the error handling service). The no button publishes a step back to the apply tab, and
 * the list item pushes the document preview.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Extensions;
using static MileFen.Core.Resources.OpcoColors;
using RgnColors = MileFen.Core.Resources.ColorSets.ColorSets;
using Text = MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs
{
    public class LBVConfirmationSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// Static and writable; the same name tags the analytics step events and the general-error
        /// toast raised from this tab.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.LbvConfirmation;

        /// <summary>
        /// Custom .NET date pattern (day without leading zero, full month name, four-digit year)
        /// handed to Convert when the date label is built in TabAppeared.
        /// </summary>
        private const string dateFormat = "d MMMM yyyy";

        /// <summary>
        /// Backing fields for the label and the four visibility flags; all of them are written in
        /// TabAppeared and ShowCorrectOption, never from the view.
        /// </summary>
        private string _taxReducationStartDateText;
        private bool _isDaldarenVisible;
        private bool _isOtherEmployerVisible;
        private bool _isTaxReducationDateVisible;
        private bool _noTaxReducationVisible;

        /// <summary>
        /// Holds the running submit call so the view can bind to its loading state.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        /// <summary>
        /// Each text property calls TextService.Format again on every read, so nothing is cached
        /// between binding reads.
        /// </summary>
        public string BodyText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_body, Text.TextType.Body);
        public string NoTaxReductionText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_listitem_no_taxreduction_label, Text.TextType.Label);
        public string OtherEmployerText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_listitem_otheremployers_active_label, Text.TextType.Label);
        public string ActiveDaldarenText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_listitem_daldaren_active_label, Text.TextType.Label);
        public string MultipleEmployersActiveText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_taxreduction_multiple_employers_body, Text.TextType.Body);
        public string PDFPreviewBodyText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_document_preview_body, Text.TextType.Body);
        public string PDFPreviewText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_navigational_listitem_label, Text.TextType.Label);
        public string CorrectChoiceText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_correctchoice_label, Text.TextType.Body);
        public string ButtonNoText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_button_no_action, Text.TextType.Action);
        public string ButtonYesText => TextService.Format(Messages.Messages.onboarding_lbv_confirmation_button_yes_action, Text.TextType.Action);
        public string ImageResourceWarning => "basic_warning";
        public string ImageResourceCheck => "basic_check";
        public string ImageResourcePDF => "docs_document_pdf";
        /// <summary>
        /// OpcoOverrideColor takes one value per brand in the order Solneria, Ralrenor, Prinora, the same order
        /// used by every color override in these files.
        /// </summary>
        public Color ListItemTextColor => (Color)new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.BrandPrimary1);
        public Color ListItemLeftImageViewColor => (Color)new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.BrandPrimary1, PrinoraColors.BrandPrimary1);
        /// <summary>
        /// The first and third brands use the shared brand color, and only the second brand gets
        /// its own grey.
        /// </summary>
        public Color NavigationListItemTextColor => (Color)new OpcoOverrideColor(RgnColors.BrandColor, RalrenorColors.UIGrey60, RgnColors.BrandColor);
        public Color NavigationListItemLeftImageViewColor => RgnColors.BrandColor;
        public Color WarningColor => RgnColors.Negative;
        /// <summary>
        /// Constant true, so list item labels are allowed to wrap.
        /// </summary>
        public bool MultipleTextLinesForListItems => true;

        // Other
        public string TaxReducationStartDateText
        {
            get => _taxReducationStartDateText;
            // Raises a change notification on every set, even when the value is the same.
            set
            {
                _taxReducationStartDateText = value;
                RaisePropertyChanged(() => TaxReducationStartDateText);
            }
        }

        public bool IsDaldarenVisible
        {
            get => _isDaldarenVisible;
            set
            {
                _isDaldarenVisible = value;
                RaisePropertyChanged(() => IsDaldarenVisible);
            }
        }

        public bool IsOtherEmployerVisible
        {
            get => _isOtherEmployerVisible;
            set
            {
                _isOtherEmployerVisible = value;
                RaisePropertyChanged(() => IsOtherEmployerVisible);
            }
        }

        public bool IsTaxReducationDateVisible
        {
            get => _isTaxReducationDateVisible;
            set
            {
                _isTaxReducationDateVisible = value;
                RaisePropertyChanged(() => IsTaxReducationDateVisible);
            }
        }

        public bool NoTaxReducationVisible
        {
            get => _noTaxReducationVisible;
            set
            {
                _noTaxReducationVisible = value;
                RaisePropertyChanged(() => NoTaxReducationVisible);
            }
        }

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            // SetProperty only raises a change notification when the new task differs from the
            // stored one.
            set => SetProperty(ref _loaderTask, value);
        }

        // Actions
        public IMvxAsyncCommand NavigationalListItemClickCommand => new MvxAsyncCommand(ExecuteNavigationalListItemClickCommand);
        /// <summary>
        /// Each read builds a new command instance around the same handler.
        /// </summary>
        public IMvxAsyncCommand ButtonBackClickedCommand => new MvxAsyncCommand(ExecuteButtonBackClickedCommandAsync);
        public IMvxAsyncCommand ButtonNextClickedCommand => new MvxAsyncCommand(ExecuteButtonNextClickedCommandAsync);


        public LBVConfirmationSubViewModel(IMvxMessenger mvxMessenger,
        IOnboardingService onboardingService,
        IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Runs on every appearance, so a date changed after going back to the date selection tab
        /// is shown the next time this tab is opened.
        /// </summary>
        public override void TabAppeared()
        {
            base.TabAppeared();

            // Set by the date selection tab's success callback before it moves to the next step.
            var selectedDate = LBVTabBarViewModel.TaxReductionDate;
            TaxReducationStartDateText = TextService.Format(Messages.Messages.onboarding_lbv_confirmation_listitem_taxreduction_date_label, Text.TextType.Label, selectedDate.Convert(dateFormat));
            // Called after the label is set; it only toggles the visibility flags.
            ShowCorrectOption();
        }

        private Task ExecuteButtonBackClickedCommandAsync()
        {
            // Step "5.7" is logged with the "no" value before the back navigation is published.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.7", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_no);
            // Names LBVApplySubViewModel as the explicit target, so the tab bar goes back to the
            // apply tab. Nothing here is awaited, so a completed task is returned.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.PreviousStep, PreviousStepToNavigateTo = typeof(LBVApplySubViewModel) });
            return Task.CompletedTask;
        }

        private async Task ExecuteButtonNextClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "5.7", AnalyticsEvents.value_step_flow_name_lbv, AnalyticsEvents.value_yes);
            // The submit call is wrapped in MvxNotifyTask and stored in LoaderTask before it is
            // awaited, so the loader binding sees the task while it runs. The outcome comes back
            // only through the two callbacks passed in.
            LoaderTask = MvxNotifyTask.Create(_onboardingService.SubmitAdminStepAsync(AdminSubmitType.Lbv, OnSubmitAdminStepSuccess, OnSubmitAdminStepFailure));
            await LoaderTask.Task;
        }

        private async Task OnSubmitAdminStepSuccess(AdminSubmitResult adminSubmitResult)
        {
            // Only AdminSubmitResult.Success ends the flow. Any other result shows the general
            // error toast and leaves the user on this tab so they can try again.
            if (adminSubmitResult.Equals(AdminSubmitResult.Success))
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.Finish });
            }
            else
            {
                await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSubmitAdminStepSuccess));
            }
        }

        private async Task OnSubmitAdminStepFailure(ServiceStatus serviceStatus)
        {
            // Error handling is pushed to the main thread because the callback may run off the UI
            // thread. The method name is passed as the context for the error.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SubmitAdminStepAsync));
            }, true);
        }

        private async Task ExecuteNavigationalListItemClickCommand()
        {
            // Uses NavigationService rather than a tab navigation message, so the preview opens as
            // its own screen on top of the tab flow.
            await NavigationService.Navigate<LBVDocumentPreviewViewModel>();
        }

        // Shows correct option
        private void ShowCorrectOption()
        {
            // Single employer
            if (LBVTabBarViewModel.ShowConfirmationPageOne)
            {
                // The flags are checked in order, so the first one that is true wins. If none is
                // set, the visibility flags keep their earlier values, which start as false. On
                // page one only the no-tax-reduction item and the date are shown.
                NoTaxReducationVisible = true;
                IsDaldarenVisible = false;
                IsOtherEmployerVisible = false;
                IsTaxReducationDateVisible = true;
            }
            // Multiple employers 1 active
            else if (LBVTabBarViewModel.ShowConfirmationPageTwo)
            {
                // Page two swaps the no-tax-reduction item for the Daldaren item and keeps the
                // date.
                NoTaxReducationVisible = false;
                IsDaldarenVisible = true;
                IsOtherEmployerVisible = false;
                IsTaxReducationDateVisible = true;
            }
            // Multiple employers 2 active
            else if (LBVTabBarViewModel.ShowConfirmationPageThree)
            {
                // Page three shows the other-employer item as well as the Daldaren item and the
                // date.
                NoTaxReducationVisible = false;
                IsOtherEmployerVisible = true;
                IsDaldarenVisible = true;
                IsTaxReducationDateVisible = true;
            }
        }
    }
}
