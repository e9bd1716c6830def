/*
 * Drives the employee finance screen, which holds three child tabs: payments, payslips and annual
 * statements. Prepare loads the three child view models and the translated texts,
 * Prepare(PaymentType) can then pick the starting tab, and Initialize checks whether the user has
 * the external payroll role. The quick support flow runs in three steps: the open command requests
 * a support shortcut step, the success callback turns the returned replies into buttons handed to
 * the view through an event, and a button click serializes the matching reply and navigates to the
 * support view. The external payroll button asks NavigationService for a URL and opens it as a web
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Finance.FinanceSubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Support;
using TextType = MeltaVo.Core.Code.Common.Services.Text.TextType;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.SubViewModels.Finance
{
    /// <summary>
    /// Only users with the Employee role may reach this view model; it also takes the tab to open
    /// first as its navigation parameter.
    /// </summary>
    [AllowedUserRole(UserRole.Employee)]
    public class FinanceSubViewModel : BaseWizardPresentingSubViewModel, ITranslatedViewModel, IMvxViewModel<PaymentType>
    {
        #region Service
        /// <summary>
        /// Both services are filled in by MvvmCross property injection, so they are not available
        /// inside the constructor.
        /// </summary>
        [MvxInject]
        public ISupportService SupportService { get; set; }

        [MvxInject]
        public INavigationService NavigationService { get; set; }
        #endregion

        #region Component
        /// <summary>
        /// This is the first segment of every analytics key built here; for example, asking a
        /// question sends "finance.button.askquestion.click".
        /// </summary>
        public const string AnalyticsComponentName = "finance";
        #endregion

        #region Tab titles
        private string mPaymentsTabTitle = string.Empty;
        private string mPayslipsTabTitle = string.Empty;
        private string mAnnualsTabTitle = string.Empty;
        /// <summary>
        /// Payments is the starting tab unless Prepare(PaymentType) replaces it.
        /// </summary>
        private PaymentType mInitialTab = PaymentType.FinancePayments;
        #endregion

        #region Labels
        private string mInfoHeaderText = string.Empty;
        private string mFirstInfoText = string.Empty;
        private string mSecondInfoText = string.Empty;
        #endregion

        #region Quick Support and Analytics Constants
        /// <summary>
        /// These segments are joined with "." into analytics keys; they are never sent on their
        /// own.
        /// </summary>
        private const string AnalyticsControlTypeOverlay = "overlay";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeUserReplyButton = "userreplybutton";

        private const string AnalyticsFunctionalityCloseOverlay = "closeoverlay";
        private const string AnalyticsFunctionalityAskQuestion = "askquestion";
        private const string AnalyticsActionTypeClick = "click";
        #endregion

        #region Properties

        public PaymentType InitialTab
        {
            get
            {
                return mInitialTab;
            }
            private set
            {
                mInitialTab = value;
                RaisePropertyChanged(() => InitialTab);
            }
        }

        public string PaymentsTabTitle
        {
            get
            {
                return mPaymentsTabTitle;
            }
            private set
            {
                mPaymentsTabTitle = value;
                RaisePropertyChanged(() => PaymentsTabTitle);
            }
        }
        public PaymentOverviewSubViewModel PaymentsViewModel { get; private set; }

        public string PayslipsTabTitle
        {
            get
            {
                return mPayslipsTabTitle;
            }
            private set
            {
                mPayslipsTabTitle = value;
                RaisePropertyChanged(() => PayslipsTabTitle);
            }
        }
        public PayslipsSubViewModel PayslipsViewModel { get; private set; }

        public string AnnualsTabTitle
        {
            get
            {
                return mAnnualsTabTitle;
            }
            private set
            {
                mAnnualsTabTitle = value;
                RaisePropertyChanged(() => AnnualsTabTitle);
            }
        }

        /// <summary>
        /// This flag is only ever set to true, by CheckExternalPayrollAsync; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool _hasExternalPayroll;
        public bool HasExternalPayroll
        {
            get { return _hasExternalPayroll; }
            set
            {
                _hasExternalPayroll = value;
                RaisePropertyChanged(() => HasExternalPayroll);
            }
        }

        private string _externalPayrollTitle;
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

        private string _externalPayrollDescription;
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

        private string _externalPayrollButtonText;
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
        public AnnualStatementsSubViewModel AnnualStatementsViewModel { get; private set; }
        public string InfoHeaderText
        {
            get
            {
                return mInfoHeaderText;
            }
            private set
            {
                mInfoHeaderText = value;
                RaisePropertyChanged(() => InfoHeaderText);
            }
        }
        public string InfoFirstText
        {
            get
            {
                return mFirstInfoText;
            }
            private set
            {
                mFirstInfoText = value;
                RaisePropertyChanged(() => InfoFirstText);
            }
        }
        public string InfoSecondText
        {
            get
            {
                return mSecondInfoText;
            }
            private set
            {
                mSecondInfoText = value;
                RaisePropertyChanged(() => InfoSecondText);
            }
        }
        /// <summary>
        /// Holds the message text of the last support shortcut reply; it becomes null when that
        /// reply was null.
        /// </summary>
        private string _quickSupportTitleText;

        public string QuickSupportTitleText
        {
            get { return _quickSupportTitleText; }
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }
        #endregion

        #region Quick Support Commands
        private IMvxCommand _closeQuickSupportCommand;
        private IMvxAsyncCommand _openQuickSupportCommand;
        private IMvxAsyncCommand<SupportUserReplyButton> _supportUserReplyButtonCommand;
        /// <summary>
        /// Replies from the last shortcut step are kept so that a later button click can find its
        /// reply again by FlowId.
        /// </summary>
        private List<SupportUserReply> _userReplies;

        /// <summary>
        /// Raised with null event args just before navigating to the support view.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;
        /// <summary>
        /// Carries the buttons built from the shortcut replies; the list is empty, not null, when
        /// there are no replies.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;

        public IMvxAsyncCommand OpenQuickSupportCommand
        {
            get => _openQuickSupportCommand
                   ?? (_openQuickSupportCommand = new MvxAsyncCommand(HandleOpenQuickSupportCommand));
        }

        public IMvxCommand CloseQuickSupportCommand
        {
            get => _closeQuickSupportCommand ?? (_closeQuickSupportCommand = new MvxCommand(ExecuteCloseQuickSupportCommand));
        }

        /// <summary>
        /// Unlike the other commands, this property builds a new command instance each time it is
        /// read.
        /// </summary>
        public IMvxAsyncCommand ExternalPayrollButtonClicked
        {
            get
            {
                return new MvxAsyncCommand(async () => await ExecuteExternalPayrollButtonClickedCommand());
            }
        }

        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand
        {
            get => _supportUserReplyButtonCommand
                ?? (_supportUserReplyButtonCommand = new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand));
        }

        /// <summary>
        /// Shows the overlay loader before the request; the success and failure callbacks are the
        /// only places that hide it again.
        /// </summary>
        private async Task HandleOpenQuickSupportCommand()
        {
            string analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeButton,
                AnalyticsFunctionalityAskQuestion, AnalyticsActionTypeClick);
            AnalyticsService.Send(analyticsKey);

            LoadingManager.ShowOverlayLoader();

            await SupportService.GetShortcutStepAsync(
                SupportShortcutType.Finances,
                GetSupportShortcutStepSuccess,
                GetSupportShortcutStepFailure);
        }

        /// <summary>
        /// A null result gives a null title and an empty button list, because CreateReplyButtons
        /// treats a null list as empty.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(SupportAppReply result)
        {
            LoadingManager.HideOverlayLoader();

            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;

            var buttons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, buttons);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the loader first so the error handling does not show up behind it.
        /// </summary>
        private async Task GetSupportShortcutStepFailure(ServiceStatus status)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// The button's FlowId selects the stored reply, and that reply's GACode is sent as the
        /// "override.action" value of the key "finance.userreplybutton.click". The reply is then
        /// serialized to a JSON string through the resolved IMvxJsonConverter and passed as the
        /// navigation parameter to SupportViewModel.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
        {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
            AnalyticsService.Send(
                string.Join(".", AnalyticsComponentName, AnalyticsControlTypeUserReplyButton,
                    AnalyticsActionTypeClick),
                new AnalyticsOverrideDictionary
                {
                    {"override.action", reply.GACode}
                }
            );
            var jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            var navigationObject = jsonConverter.SerializeObject(reply);

            await MvxNavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Builds one button per reply, copying its ActionText and FlowId. All buttons share the
        /// single SupportUserReplyButtonCommand, which tells them apart by the button it is run
        /// with. Three replies give three buttons; null or empty input gives an empty list.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
        {
            var viewButtons = new List<SupportUserReplyButton>();

            if (replies?.Count > 0)
            {
                foreach (var reply in replies)
                {
                    viewButtons.Add(new SupportUserReplyButton
                    {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return viewButtons;
        }
        #endregion

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Each child view model is loaded with a default request and no saved state, and its
        /// Parent is set to this view model's runtime type. LoadTranslations runs last so the tab
        /// titles and info texts are filled before the view reads them.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            var viewModelLoader = DependencyUtils.Resolve<IMvxViewModelLoader>();
            PaymentsViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(PaymentOverviewSubViewModel)), null) as PaymentOverviewSubViewModel;
            PaymentsViewModel.Parent = GetType();

            PayslipsViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(PayslipsSubViewModel)), null) as PayslipsSubViewModel;
            PayslipsViewModel.Parent = GetType();

            AnnualStatementsViewModel = viewModelLoader.LoadViewModel(MvxViewModelRequest.GetDefaultRequest(typeof(AnnualStatementsSubViewModel)), null) as AnnualStatementsSubViewModel;
            AnnualStatementsViewModel.Parent = GetType();

            LoadTranslations();
        }
        /// <summary>
        /// Writes the field directly, so no PropertyChanged is raised for InitialTab; bindings pick
        /// up the value when they first read the property.
        /// </summary>
        public void Prepare(PaymentType paymentType)
        {
            mInitialTab = paymentType;
        }

        /// <summary>
        /// The external payroll check runs only after the base initialization has finished.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();

            await CheckExternalPayrollAsync();
        }

        /// <summary>
        /// Reloads every text; each setter raises PropertyChanged, so bound views show the new
        /// language straight away.
        /// </summary>
        public void OnLanguageChanged(LanguageType newLanguage)
        {
            LoadTranslations();
        }

        /// <summary>
        /// The external payroll texts are fetched with an explicit TextType of title, body or
        /// action. The tab and info texts use the plain lookup.
        /// </summary>
        public void LoadTranslations()
        {
            PaymentsTabTitle = Text.Get("navigation.finance.payments.message");
            PayslipsTabTitle = Text.Get("navigation.finance.payslips.message");
            AnnualsTabTitle = Text.Get("navigation.finance.annuals.message");

            ExternalPayrollTitle = Text.Get("finance.externalpayroll.title", TextType.Title);
            ExternalPayrollDescription = Text.Get("finance.externalpayroll.description", TextType.Body);
            ExternalPayrollButtonText = Text.Get("finance.externalpayroll.button", TextType.Action);

            InfoHeaderText = Text.Get("finance.info.header");
            InfoFirstText = Text.Get("finance.info.first.text");
            InfoSecondText = Text.Get("finance.info.second.text");
        }

        /// <summary>
        /// Only records the close as the analytics key "finance.overlay.closeoverlay.click";
        /// nothing else happens here.
        /// </summary>
        private void ExecuteCloseQuickSupportCommand()
        {
            var analyticsKey = string.Join(".", AnalyticsComponentName, AnalyticsControlTypeOverlay,
                AnalyticsFunctionalityCloseOverlay, AnalyticsActionTypeClick);

            AnalyticsService.Send(analyticsKey);
        }

        /// <summary>
        /// A null role list is treated as having no external payroll role.
        /// </summary>
        private async Task CheckExternalPayrollAsync()
        {
            var userRoles = await UserService.GetCurrentUserRolesAsync();
            if (userRoles != null && userRoles.Contains(UserRole.ExternalPayroll))
            {
                HasExternalPayroll = true;
            }
        }
        /// <summary>
        /// Shows the loader; whichever callback NavigationService invokes hides it again.
        /// </summary>
        private async Task ExecuteExternalPayrollButtonClickedCommand()
        {
            LoadingManager.ShowOverlayLoader();

            await NavigationService.GetExternalUrl(
                NavigationType.ExternalPayroll,
                GetExternalUrlSuccessAsync,
                GetExternalUrlFailureAsync);
        }

        /// <summary>
        /// A null or empty URL is handled as ServiceStatus.Error, so the user gets the standard
        /// error response instead of a blank page.
        /// </summary>
        private async Task GetExternalUrlSuccessAsync(string externalPayrollUrl)
        {
            LoadingManager.HideOverlayLoader();
            if (!string.IsNullOrEmpty(externalPayrollUrl))
            {
                ShowWebPage(externalPayrollUrl);
            }
            else
            {
                await HandleErrorServiceResponse(ServiceStatus.Error);
            }
        }

        private async Task GetExternalUrlFailureAsync(ServiceStatus serviceStatus)
        {
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(serviceStatus);
        }
    }
}
