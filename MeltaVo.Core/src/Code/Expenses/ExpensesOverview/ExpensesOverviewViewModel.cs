/*
 * Drives the travel-expenses overview screen: it keeps a selected week, fetches that week's
 * declarations through the expenses service and mirrors them into the bound Items collection.
 * Results arrive by callback: each fetch passes a success handler and one of two failure handlers,
 * and the success handler sets the declare permission and replaces Items on the main thread. On
 * each appearance the week comes from a stored updated-week selection, or else from the stored
 * week-selection parameter, and is then reloaded. Items and the selected week are also saved to
 * and restored from the MvvmCross state bundle as JSON. A quick-support overlay fetches a support
 * step, raises an event with reply buttons, and navigates to the support view with the chosen
 * reply serialized.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Base;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.ExpensesDetail;
using MeltaVo.Core.Code.Expenses.ExpensesSubmit;
using MeltaVo.Core.Code.Expenses.ExpensesWeekSelection;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Expenses.ExpensesOverview {
    [AllowedUserRole(UserRole.TravelExpenses)]
    public class ExpensesOverviewViewModel : BaseViewModel {

        #region Plugin Properties & Analytics

        /// <summary>
        /// Event keys sent through AnalyticsService at the matching user actions and load outcomes.
        /// </summary>
        private const string _analyticsFailedReload = "expensesoverview.list.reload.by.user.error";
        private const string _analyticsSubmitExpensesClicked = "expensesoverview.button.submit.new.expenses";
        private const string _analyticsLoadWeekSuccess = "expensesoverview.week.load.success";
        private const string _analyticsLoadWeekError = "expensesoverview.week.load.error";
        private const string _analyticsOpenDeclarationDetails = "expensesoverview.open.declaration.details";
        private const string _analyticsExpand = "expensesoverview.declarationitem.expand.by.user";
        private const string _analyticsCollapse = "expensesoverview.declarationitem.collapse.by.user";
        private const string _analyticsQuickSupportQuestion = "expensesoverview.button.askquestion.click";
        private const string _analyticsCloseQuickSupport = "expensesoverview.overlay.closeoverlay.click";
        private const string _analyticsNavigateQuickSupport = "expensesoverview.userreplybutton.click";

        /// <summary>
        /// Returned by GetAnalyticsComponentName and also passed as the context of the error toast
        /// in OnDeclarationsSuccess.
        /// </summary>
        public const string AnalyticsComponentName = "expensesoverview";

        /// <summary>
        /// Key that LoadDataForCurrentSelectedWeek reads for a stored
        /// ExpensesOverviewNavigationParameter; a week found there takes priority over the
        /// week-selection parameter.
        /// </summary>
        public const string StorageKeyUpdatedExpensesWeek = "UpdatedExpensesWeek";

        private readonly IExpensesService _expensesService;
        private readonly IAppToastService _appToastService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxJsonConverter _mvxJsonConverter;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ISupportService _supportService;

        /// <summary>
        /// Replies from the last successful quick-support step;
        /// HandleSupportUserReplyButtonClickCommand looks up the clicked button's FlowId in this
        /// list.
        /// </summary>
        private List<SupportUserReply> _userReplies;

        #endregion

        #region Events

        /// <summary>
        /// Raised with one button per user reply once a support step loads, so the view can show
        /// the reply choices.
        /// </summary>
        public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;

        /// <summary>
        /// Raised before navigating to the support view, with null event args.
        /// </summary>
        public event EventHandler WillNavigateToSupportView;

        #endregion

        #region Constructor

        public ExpensesOverviewViewModel(IExpensesService expensesService,
            IAppToastService appToastService,
            ITemporaryDataService temporaryDataService,
            IDeviceInfoService deviceInfoService,
            IMvxJsonConverter mvxJsonConverter,
            IServiceErrorHandlingService serviceErrorHandlingService,
            ISupportService supportService) {

            // Items is created once here and has no setter, so every update goes through
            // ReplaceWith and bindings keep the same collection instance.
            Items = new MvxObservableCollection<ExpensesDeclaration>();

            _expensesService = expensesService;
            _appToastService = appToastService;
            _temporaryDataService = temporaryDataService;
            _deviceInfoService = deviceInfoService;
            _mvxJsonConverter = mvxJsonConverter;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _supportService = supportService;
        }

        #endregion

        #region Analytics

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Life Cycle

        /// <summary>
        /// Writes the items and the selected week as JSON strings under the keys "Items" and
        /// "SelectedWeek", which ReloadFromBundle reads back; a null converter stores null for that
        /// key.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle) {
            if (bundle == null)
                return;

            if (Items != null) {
                // ToList takes a snapshot as a plain List, which matches the
                // List<ExpensesDeclaration> type that ReloadFromBundle deserializes.
                bundle.Data["Items"] = _mvxJsonConverter?.SerializeObject(Items.ToList());
            }

            if (SelectedWeek != null) {
                bundle.Data["SelectedWeek"] = _mvxJsonConverter?.SerializeObject(SelectedWeek);
            }
        }

        /// <summary>
        /// Restores each key on its own; a missing key, an empty string or a null deserialization
        /// result leaves the current value as it is.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state) {
            if (state?.Data == null)
                return;

            if (state.Data.ContainsKey("Items")) {
                var itemsAsJson = state.Data["Items"];
                if (!string.IsNullOrEmpty(itemsAsJson)) {
                    var itemsList = _mvxJsonConverter?.DeserializeObject<List<ExpensesDeclaration>>(itemsAsJson);
                    if (itemsList != null) {
                        // Items is bound to the view, so the replacement is marshalled to the main
                        // thread.
                        InvokeOnMainThread(() => {
                            Items.ReplaceWith(itemsList);
                        }, true);
                    }
                }
            }

            if (state.Data.ContainsKey("SelectedWeek")) {
                var selectedWeekAsJson = state.Data["SelectedWeek"];
                if (!string.IsNullOrEmpty(selectedWeekAsJson)) {
                    var selectedWeek = _mvxJsonConverter?.DeserializeObject<ExpensesWeek>(selectedWeekAsJson);
                    if (selectedWeek != null) {
                        // Setting through the property also refreshes SelectedWeekText and the
                        // submit tint color.
                        SelectedWeek = selectedWeek;
                    }
                }
            }
        }

        /// <summary>
        /// On iOS the reload starts as the view is about to appear, while Android starts it in
        /// ViewAppeared; the returned task is not awaited here.
        /// </summary>
        public override void ViewAppearing() {
            base.ViewAppearing();

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS) {
                LoadDataForCurrentSelectedWeek();
            }
        }

        public override void ViewAppeared() {
            base.ViewAppeared();

            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android) {
                LoadDataForCurrentSelectedWeek();
            }
        }

        /// <summary>
        /// Runs on a thread-pool task. If the stored updated-week selection holds week JSON, that
        /// week becomes SelectedWeek, its declarations are fetched, and the fallback is skipped.
        /// Otherwise the stored ExpensesWeekSelectionNavigationParameter supplies the week. If
        /// neither has JSON, nothing is fetched and the current Items stay.
        /// </summary>
        private System.Threading.Tasks.Task LoadDataForCurrentSelectedWeek() {
            return Task.Run(async () => {
                var declarationsAreUpToDate = false;
                var updatedExpensesItemsPage = await _temporaryDataService.LoadSelection<ExpensesOverviewNavigationParameter>(StorageKeyUpdatedExpensesWeek);
                if (updatedExpensesItemsPage != null &&
                    !string.IsNullOrEmpty(updatedExpensesItemsPage.UpdatedExpensesWeekAsJson)) {
                    SelectedWeek = _mvxJsonConverter.DeserializeObject<ExpensesWeek>(updatedExpensesItemsPage.UpdatedExpensesWeekAsJson);
                    await GetDeclarationsForSelectedWeek();
                    // Marks that the updated week was used, so the week-selection fallback below
                    // is skipped.
                    declarationsAreUpToDate = true;
                }

                if (!declarationsAreUpToDate) {
                    var navigationParameter = await _temporaryDataService.LoadSelection<ExpensesWeekSelectionNavigationParameter>("ExpensesWeekSelectionNavigationParameter");
                    if (navigationParameter != null && !string.IsNullOrEmpty(navigationParameter.ExpensesWeekAsJson)) {
                        SelectedWeek = _mvxJsonConverter.DeserializeObject<ExpensesWeek>(navigationParameter.ExpensesWeekAsJson);
                        await GetDeclarationsForSelectedWeek();
                    }
                }
            });
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new command instance is built on every read of this property, as with the other
        /// expression-bodied commands.
        /// </summary>
        public IMvxAsyncCommand OpenWeekSelectionPageCommand => new MvxAsyncCommand(ExecuteOpenWeekSelectionPageCommandAsync);

        /// <summary>
        /// Passes the current week as JSON when one exists; otherwise the selection page opens with
        /// no parameter.
        /// </summary>
        private async Task ExecuteOpenWeekSelectionPageCommandAsync() {
            if (SelectedWeek != null) {
                await NavigationService.Navigate<ExpensesWeekSelectionViewModel, ExpensesWeekSelectionNavigationParameter>(new ExpensesWeekSelectionNavigationParameter { ExpensesWeekAsJson = _mvxJsonConverter.SerializeObject(SelectedWeek) });
            } else {
                await NavigationService.Navigate<ExpensesWeekSelectionViewModel>();
            }
        }

        public IMvxAsyncCommand SubmitNewExpensesCommand => new MvxAsyncCommand(ExecuteSubmitNewExpensesCommandAsync);

        /// <summary>
        /// Nothing happens without a selected week. With a week, the click is logged even when
        /// declaring is not allowed, but navigation to the submit page happens only when
        /// IsAllowedToDeclareForThisWeek is true.
        /// </summary>
        private async Task ExecuteSubmitNewExpensesCommandAsync() {
            if (SelectedWeek == null)
                return;

            AnalyticsService.Send(_analyticsSubmitExpensesClicked);

            if (IsAllowedToDeclareForThisWeek) {
                await NavigationService.Navigate<ExpensesSubmitViewModel, ExpensesWeek>(SelectedWeek);
            }
        }

        public IMvxAsyncCommand<ExpensesDeclaration> ItemClickCommand => new MvxAsyncCommand<ExpensesDeclaration>(ExecuteItemClickCommandAsync);

        private async Task ExecuteItemClickCommandAsync(ExpensesDeclaration item) {
            if (item == null)
                return;

            // Sends the declaration's status as the event's label override.
            AnalyticsService.Send(_analyticsOpenDeclarationDetails, new AnalyticsOverrideDictionary { { "override.label", item.Status.ToString() } });

            // The detail page receives the declaration and the current week together in one
            // parameter.
            await NavigationService.Navigate<ExpensesDetailViewModel, ExpensesDetailsNavigationParameter>(new ExpensesDetailsNavigationParameter {
                Declaration = item,
                Week = SelectedWeek
            });
        }

        public IMvxAsyncCommand<bool> ExpansionChangedForItemCommand => new MvxAsyncCommand<bool>(ExecuteExpansionChangedForItemCommandAsync);

        /// <summary>
        /// Only reports the expand or collapse to analytics and returns a completed task, because
        /// no async work is done.
        /// </summary>
        private Task ExecuteExpansionChangedForItemCommandAsync(bool expanded) {
            if (expanded) {
                AnalyticsService.Send(_analyticsExpand);
            } else {
                AnalyticsService.Send(_analyticsCollapse);
            }

            return Task.CompletedTask;
        }

        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshCommandAsync);

        /// <summary>
        /// Uses RefreshDeclarationsForSelectedWeek, which differs from the appearance load only in
        /// its failure callback: a failed user refresh logs the reload-error event rather than the
        /// load-error event.
        /// </summary>
        private Task ExecuteRefreshCommandAsync() {
            return RefreshDeclarationsForSelectedWeek();
        }

        /// <summary>
        /// With no week, this only clears the refresh flag. Otherwise it sets IsRefreshing and
        /// hands control to the service, which calls one of the two callbacks; those callbacks
        /// clear the flag in the normal cases.
        /// </summary>
        private async Task GetDeclarationsForSelectedWeek() {
            if (SelectedWeek == null) {
                IsRefreshing = false;
                return;
            }

            IsRefreshing = true;

            await _expensesService.GetTravelDeclarationsAsync(SelectedWeek, OnDeclarationsSuccess, OnDeclarationsFailure);
        }

        private async Task RefreshDeclarationsForSelectedWeek() {
            if (SelectedWeek == null) {
                IsRefreshing = false;
                return;
            }

            IsRefreshing = true;

            await _expensesService.GetTravelDeclarationsAsync(SelectedWeek, OnDeclarationsSuccess, OnDeclarationsRefreshFailure);
        }

        /// <summary>
        /// A null list shows the general error toast and returns before IsRefreshing,
        /// IsAllowedToDeclareForThisWeek or Items change. An empty list is valid and clears the
        /// view.
        /// </summary>
        private async Task OnDeclarationsSuccess(bool isAllowedToDeclare, List<ExpensesDeclaration> expensesDeclarations) {
            if (expensesDeclarations == null) {
                await _appToastService.ShowToast(GeneralErrorText, AnalyticsComponentName, ToastState.Error, ToastDuration.Long);
                return;
            }

            AnalyticsService.Send(_analyticsLoadWeekSuccess);

            IsRefreshing = false;

            // Setting this also recolors the submit action: the brand color when allowed, the
            // shady color when not.
            IsAllowedToDeclareForThisWeek = isAllowedToDeclare;
            await InvokeOnMainThreadAsync(() => {
                Items.ReplaceWith(expensesDeclarations);
            }, true);
        }

        /// <summary>
        /// Failure of the load on appearance: logs the load-error event, stops the refresh
        /// indicator and passes the status to the shared error handler.
        /// </summary>
        private async Task OnDeclarationsFailure(ServiceStatus serviceStatus) {
            AnalyticsService.Send(_analyticsLoadWeekError);

            IsRefreshing = false;

            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        private async Task OnDeclarationsRefreshFailure(ServiceStatus serviceStatus) {
            AnalyticsService.Send(_analyticsFailedReload);

            IsRefreshing = false;

            await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        #endregion

        #region Public properties

        #region Text

        /// <summary>
        /// Localized texts are looked up by key through TextService on every read.
        /// </summary>
        public string GeneralErrorText => TextService.Get("service.generalerror.label", TextType.Label);

        public string WeekSelectionHintText => TextService.Get("expenses.overview.weekselection.hint.label", TextType.Label);

        public string WeekSelectionTitleText => TextService.Get("expenses.overview.weekselection.title", TextType.Title);

        /// <summary>
        /// Set by the SelectedWeek setter from the week's ToString().
        /// </summary>
        public string SelectedWeekText {
            get => _selectedWeekText;
            set {
                _selectedWeekText = value;
                RaisePropertyChanged(() => SelectedWeekText);
            }
        }

        public string SubmitNewTravelExpensesText => TextService.Get("expenses.overview.submit.new.expenses.action", TextType.Action);

        public string EmptyViewMessageText => TextService.Get("expenses.overview.no.declarations.label", TextType.Label);

        #endregion

        #region Images

        public string ImageResourceChevronDown => "arrows_chevron_down";

        public string ImageResourceSubmitNewExpenses => "basic_add";

        public string ImageResourceEmptyView => "no_submitted_expenses";

        #endregion

        #region ColorSets

        /// <summary>
        /// Fixed brand tint for the week-selection field's image.
        /// </summary>
        public System.Drawing.Color InputFieldWeekSelectionImageTintColor => ColorSetsBrand.BrandSet1;

        /// <summary>
        /// Starts with the shady color, which matches the initial false value of
        /// IsAllowedToDeclareForThisWeek.
        /// </summary>
        private System.Drawing.Color _submitNewExpensesTextAndImageTintColor = ColorSetsShady.ShadySet1;
        public System.Drawing.Color SubmitNewExpensesTextAndImageTintColor {
            get => _submitNewExpensesTextAndImageTintColor;
            set {
                _submitNewExpensesTextAndImageTintColor = value;
                RaisePropertyChanged(() => SubmitNewExpensesTextAndImageTintColor);
            }
        }

        #endregion

        #region Visibility

        /// <summary>
        /// True from the start of a fetch until a callback resets it.
        /// </summary>
        private bool _isRefreshing = false;
        public bool IsRefreshing {
            get => _isRefreshing;
            set {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        private string _selectedWeekText;
        /// <summary>
        /// Assigning null leaves SelectedWeekText and the tint as they were; the property change is
        /// raised either way.
        /// </summary>
        private ExpensesWeek _selectedWeek = null;
        public ExpensesWeek SelectedWeek {
            get => _selectedWeek;
            set {
                _selectedWeek = value;
                if (_selectedWeek != null) {
                    UpdateSubmitNewExpensesTextAndImageTintColor();
                    SelectedWeekText = _selectedWeek.ToString();
                }
                RaisePropertyChanged(() => SelectedWeek);
            }
        }

        public MvxObservableCollection<ExpensesDeclaration> Items { get; }

        private bool _isAllowedToDeclareForThisWeek = false;
        /// <summary>
        /// Each assignment, even of an unchanged value, recomputes the submit tint and raises the
        /// change.
        /// </summary>
        public bool IsAllowedToDeclareForThisWeek {
            get => _isAllowedToDeclareForThisWeek;
            set {
                _isAllowedToDeclareForThisWeek = value;
                UpdateSubmitNewExpensesTextAndImageTintColor();
                RaisePropertyChanged(() => IsAllowedToDeclareForThisWeek);
            }
        }

        private bool _emptyViewEnabled = true;
        public bool EmptyViewEnabled {
            get => _emptyViewEnabled;
            set {
                _emptyViewEnabled = value;
                RaisePropertyChanged(() => EmptyViewEnabled);
            }
        }

        #endregion

        #region QuickSupport

        /// <summary>
        /// Wraps the support fetch in an MvxNotifyTask exposed as LoadingQuickSupportTask, so
        /// bindings can follow the task's state.
        /// </summary>
        public IMvxCommand OpenQuickSupportCommand => new MvxCommand(() => LoadingQuickSupportTask = MvxNotifyTask.Create(HandleOpenQuickSupportCommand));

        public IMvxCommand CloseQuickSupportCommand => new MvxCommand(ExecuteCloseQuickSupportCommand);

        public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

        private MvxNotifyTask _loadingQuickSupportTask;

        public MvxNotifyTask LoadingQuickSupportTask {
            get => _loadingQuickSupportTask;
            private set => SetProperty(ref _loadingQuickSupportTask, value);
        }

        private string _quickSupportTitleText;
        public string QuickSupportTitleText {
            get => _quickSupportTitleText;
            set {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }

        #endregion

        #endregion

        #region Private helpers

        /// <summary>
        /// Called from both the SelectedWeek and IsAllowedToDeclareForThisWeek setters, so the
        /// submit tint follows the latest permission.
        /// </summary>
        private void UpdateSubmitNewExpensesTextAndImageTintColor() {
            SubmitNewExpensesTextAndImageTintColor = IsAllowedToDeclareForThisWeek ? ColorSetsBrand.BrandSet1 : ColorSetsShady.ShadySet1;
        }

        /// <summary>
        /// Logs the question click and asks the support service for the expenses shortcut step; the
        /// result arrives through the two callbacks below.
        /// </summary>
        private async Task HandleOpenQuickSupportCommand() {
            AnalyticsService.Send(_analyticsQuickSupportQuestion);

            await _supportService.GetShortcutStepAsync(
                SupportShortcutType.Expenses,
                GetSupportShortcutStepSuccess,
                GetSupportShortcutStepFailure
            );
        }

        /// <summary>
        /// A null result gives a null title and an empty button list, because CreateReplyButtons
        /// returns an empty list when the replies are null or empty.
        /// </summary>
        private Task GetSupportShortcutStepSuccess(SupportAppReply result) {
            QuickSupportTitleText = result?.MessageText;
            _userReplies = result?.UserReplies;

            var userReplyButtons = CreateReplyButtons(_userReplies);
            OnOpenQuickSupportCommandSuccess?.Invoke(this, userReplyButtons);

            return Task.CompletedTask;
        }

        private async Task GetSupportShortcutStepFailure(ServiceStatus status) {
            await _serviceErrorHandlingService.HandleErrorServiceResponse(status);
        }

        /// <summary>
        /// Matches the clicked button back to its full reply by FlowId, sends the reply's GACode as
        /// the action override, and passes the reply to the support view as a JSON string.
        /// </summary>
        private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button) {
            WillNavigateToSupportView?.Invoke(this, null);

            var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);

            AnalyticsService.Send(_analyticsNavigateQuickSupport, new AnalyticsOverrideDictionary { { "override.action", reply.GACode } });

            var navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
            await NavigationService.Navigate<SupportViewModel, string>(navigationObject);
        }

        /// <summary>
        /// Closing the overlay only logs the event; no state changes here.
        /// </summary>
        private void ExecuteCloseQuickSupportCommand() {
            AnalyticsService.Send(_analyticsCloseQuickSupport);
        }

        /// <summary>
        /// Builds one button per reply with the same FlowId, which links a click back to its reply
        /// in _userReplies; null or empty input returns an empty list.
        /// </summary>
        private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies) {
            var buttons = new List<SupportUserReplyButton>();

            if (replies?.Count > 0) {
                foreach (var reply in replies) {
                    buttons.Add(new SupportUserReplyButton {
                        ActionText = reply.ActionText,
                        FlowId = reply.FlowId,
                        ClickCommand = SupportUserReplyButtonCommand
                    });
                }
            }

            return buttons;
        }

        #endregion

    }
}
