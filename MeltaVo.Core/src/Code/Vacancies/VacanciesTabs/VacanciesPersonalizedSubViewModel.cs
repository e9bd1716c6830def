/*
 * Shows personalized vacancy sections in a vacancies tab. Loading and saving are delegated to a
 * PersonalizedVacanciesHelper, built in the constructor with this tab's screen type, the bound
 * section collection, the error callback and the analytics name. Each time the tab appears it
 * starts a load with a fresh CancellationTokenSource, which ViewDisappeared cancels. A per-section
 * success callback decides whether the empty view is shown. Sections are saved to and restored
 * from the bundle, viewed items are reported to analytics once per id within each vacancy type,
 * and item taps navigate to the detail screen with the item serialized as JSON.
 */
using MvvmCross.ViewModels;
using MvvmCross.Commands;
using System.Threading.Tasks;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;
using System;
using System.Collections.Generic;
using System.Threading;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Model;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MvvmCross.Presenters.Hints;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Common;
using MvvmCross.Base;
using MeltaVo.Core.Code.Common.Services.Navigation;

namespace MeltaVo.Core.Code.Vacancies.VacanciesTabs
{
    public class VacanciesPersonalizedSubViewModel : BaseTabViewModel
    {
        #region Fields

        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        /// <summary>
        /// Fills PersonalizedVacancyResultItems itself; this class only reacts through
        /// OnSearchSuccess and OnSearchErrorAsync.
        /// </summary>
        private readonly Common.PersonalizedVacanciesHelper.PersonalizedVacanciesHelper _personalizedVacanciesHelper;
        private readonly IVacancyService _vacancyService;
        /// <summary>
        /// Replaced on each load, so ViewDisappeared cancels only the most recent one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Keyed by section type, so the same vacancy id seen under two types is tracked, and
        /// reported, separately.
        /// </summary>
        private readonly Dictionary<PersonalizedVacancyType, List<string>> _viewedVacancies = new Dictionary<PersonalizedVacancyType, List<string>>();
        private bool _enableEmptyView;
        private string _emptyViewMessageText;

        #endregion

        #region Properties

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesPersonalized;
        private string _noVacanciesEmptyViewText => TextService.Format(Messages.Messages.vacancies_personalized_emptyview_label, TextType.Label);
        public string EmptyViewButtonText => TextService.Format(Messages.Messages.vacancies_personalized_emptyview_button_action, TextType.Default);
        public MvxObservableCollection<PersonalizedVacancySection> PersonalizedVacancyResultItems { get; } = new MvxObservableCollection<PersonalizedVacancySection>();
        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> VacancyItemClickCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecuteVacancyItemClickCommandAsync);
        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> VacancySavedCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecuteVacancySavedCommandAsync);
        public IMvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>> VacancyItemsViewedCommand => new MvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>>(ExecuteVacancyItemsViewedCommand);
        public IMvxAsyncCommand ViewAllSavedVacanciesCommand => new MvxAsyncCommand(ExecuteViewAllSavedVacanciesCommandAsync);
        public IMvxAsyncCommand EmptyViewClickedCommand => new MvxAsyncCommand(ExecuteEmptyViewClickedCommandAsync);
        /// <summary>
        /// Fixed to JobsForYou and handed to the helper at construction.
        /// </summary>
        public ScreenType ScreenType => ScreenType.JobsForYou;
        public bool ReloadedFromBundle { get; set; }
        public bool EnableEmptyView
        {
            get => _enableEmptyView;
            set
            {
                _enableEmptyView = value;
                RaisePropertyChanged(() => EnableEmptyView);
            }
        }
        public string EmptyViewMessageText
        {
            get => _emptyViewMessageText;
            private set => SetProperty(ref _emptyViewMessageText, value);
        }
        #endregion

        #region IBaseTabWithScreenAnalyticsViewModel implementation

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        #endregion

        #region Constructor

        public VacanciesPersonalizedSubViewModel(IServiceErrorHandlingService serviceErrorHandlingService, IVacancyService vacancyService)
        {
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _vacancyService = vacancyService;
            // The helper receives this exact collection instance; since the property is get-only,
            // a bundle reload fills the same instance the helper writes to.
            _personalizedVacanciesHelper = new Common.PersonalizedVacanciesHelper.PersonalizedVacanciesHelper(ScreenType, PersonalizedVacancyResultItems, OnSearchErrorAsync, AnalyticsComponentName);
            EmptyViewMessageText = _noVacanciesEmptyViewText;
        }

        #endregion

        #region Lifecycle

        public override void TabAppeared()
        {
            base.TabAppeared();
            // There is no first-time flag here, so every appearance of the tab starts a load on a
            // thread-pool thread.
            Task.Run(async () =>
            {
                await ExecuteLoadDataCommandAsync();
            });
        }
        public override void ViewDisappeared()
        {
            // Null until the first load has started.
            if (_cancellationTokenSource != null)
                _cancellationTokenSource.Cancel();
            base.ViewDisappeared();
        }
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The sections are stored under the property name, which ReloadFromBundle reads back.
            SaveStateToBundle(bundle, nameof(PersonalizedVacancyResultItems), PersonalizedVacancyResultItems);
        }
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // The flag is set before the collection is refilled from the bundle.
            ReloadedFromBundle = true;
            ReloadFromBundle(state, nameof(PersonalizedVacancyResultItems), PersonalizedVacancyResultItems);
        }

        #endregion

        #region Commands

        private async Task ExecuteLoadDataCommandAsync()
        {
            // A cancelled source cannot be reset, so each load gets a new one; this also keeps a
            // cancel from an earlier disappearance from stopping the new load.
            _cancellationTokenSource = new CancellationTokenSource();
            // if we are loading the items for the first time, display the loading UI,
            // otherwise perform the loading in background so the user can interact with the existing data.
            bool useCopy = PersonalizedVacancyResultItems.Count != 0;

            // Example: on first appearance the count is 0, so useCopy is false; with sections
            // already shown it is true. OnSearchSuccess is called per section, and null is passed
            // as the final argument.
            await _personalizedVacanciesHelper.GetAllPersonalizedVacanciesAsync(_cancellationTokenSource, useCopy, OnSearchSuccess, null);
        }

        private Task OnSearchSuccess(PersonalizedVacancySection result)
        {
            EmptyViewMessageText = _noVacanciesEmptyViewText;
            // The empty view shows only when nothing is listed and the section reports no more
            // items; with a count of 0 but HasMore true, it stays hidden.
            EnableEmptyView = PersonalizedVacancyResultItems.Count == 0 && !result.HasMore;

            return Task.CompletedTask;
        }

        private async Task OnSearchErrorAsync(ServiceStatus status)
        {
            // The message and the flag are set before the error handler is awaited, so the empty
            // view already shows the error text.
            EmptyViewMessageText = _serviceErrorHandlingService.GetMessageForServiceError(status);
            EnableEmptyView = true;

            await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(IVacancyService.GetPersonalizedVacanciesAsync));
        }

        private Task ExecuteVacancyItemsViewedCommand(List<PersonalizedVacancyItemActionParameter> vacancyItemParameters)
        {
            if (vacancyItemParameters == null || vacancyItemParameters.Count < 1)
                return Task.CompletedTask;
            var ecommercedVacancies = new List<Dictionary<string, object>>();
            foreach (var vacancyItemParameter in vacancyItemParameters)
            {
                // The id list for a vacancy type is created the first time that type is seen.
                if (!_viewedVacancies.ContainsKey(vacancyItemParameter.VacancyType))
                    _viewedVacancies[vacancyItemParameter.VacancyType] = new List<string>();

                // Example: id X under two different types is reported twice, but X repeated within
                // one type is reported once.
                if (!_viewedVacancies[vacancyItemParameter.VacancyType].Contains(vacancyItemParameter.Item.Id))
                {
                    _viewedVacancies[vacancyItemParameter.VacancyType].Add(vacancyItemParameter.Item.Id);
                    ecommercedVacancies.Add(vacancyItemParameter.Item.GetEcommmerceForVacancy());
                }
            }

            // As on the applications tab, the event is sent only when new ids were found, with the
            // list id being the title with underscores for spaces.
            if (ecommercedVacancies.Count > 0)
                SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object>()
                {
                    { AnalyticsEvents.parameter_item_list_id, Messages.Messages.vacancies_personalized_tab_title.Replace(" ", "_") },
                    { AnalyticsEvents.parameter_item_list_name, Messages.Messages.vacancies_personalized_tab_title },
                    { AnalyticsEvents.parameter_items, ecommercedVacancies }
                });
            return Task.CompletedTask;
        }

        private async Task ExecuteVacancyItemClickCommandAsync(PersonalizedVacancyItemActionParameter parameter)
        {
            // A null parameter or item makes the tap do nothing.
            if (parameter == null || parameter.Item == null)
            {
                return;
            }
            // Uses the base class JsonConverter, and, unlike the applications tab, sets neither an
            // application JSON nor a source list name.
            string jsonData = JsonConverter.SerializeObject(parameter.Item);
            var navigationParameter = new VacanciesDetailNavigationParameter
            {
                NavigationInfo = jsonData,
                ShouldLoadVacancy = false
            };

            SendAnalytics(AnalyticsEvents.event_select_item, parameter.Item.GetEcommmerceForVacancy());
            await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
        }
        private async Task ExecuteVacancySavedCommandAsync(PersonalizedVacancyItemActionParameter parameter)
        {
            if (parameter == null || parameter.Item == null)
            {
                return;
            }

            // Saving is left entirely to the helper; the null checks above are the only guard
            // here.
            await _personalizedVacanciesHelper.SaveVacancyAsync(parameter);
        }
        private async Task ExecuteViewAllSavedVacanciesCommandAsync()
        {
            await NavigationService.Navigate<VacanciesSavedVacanciesViewModel>();
        }
        private async Task ExecuteEmptyViewClickedCommandAsync()
        {
            // Go to Results tab
            await NavigationService.ChangePresentation(new MvxPagePresentationHint(
                typeof(VacanciesResultSubViewModel)));
        }
        #endregion
    }
}
