/*
 * Thank-you screen shown after a direct application; it receives the applied vacancy through
 * Prepare. Initialize builds two body texts. One comes from the user profile, and the other from
 * the vacancy's contact person, where a phone number is preferred over an email. It then loads
 * personalized vacancies related to that vacancy through PersonalizedVacanciesHelper, which
 * reports failures back through OnGetAllPersonalizedVacanciesErrorAsync. The cancellation source
 * created for that load is cancelled when the view disappears. Commands let the user save or open
 * listed vacancies, record view analytics once per vacancy, search more jobs, open saved
 * vacancies, or go back to the applied vacancy's detail page.
 */
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.PersonalizedVacanciesHelper;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesSavedVacancies;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using static MeltaVo.Core.Messages.Messages;
using MileFen.Core.Common.Models;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyThankYou
{
    public class VacanciesDirectApplyThankYouViewModel : BaseViewModel, IMvxViewModel<VacancyItem>
    {
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IUserProfileService _userProfileService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly PersonalizedVacanciesHelper _personalizedVacanciesHelper;
        private readonly IVacancyService _vacancyService;

        /// <summary>
        /// For each vacancy type, the ids already reported in a view analytics event. This keeps
        /// each id from being sent twice for the same type while this view model lives. It is not
        /// saved to the state bundle.
        /// </summary>
        private readonly Dictionary<PersonalizedVacancyType, List<string>> _viewedVacancies = new Dictionary<PersonalizedVacancyType, List<string>>();

        /// <summary>
        /// Created anew for each load in GetPersonalizedVacanciesAsync and null until then, which
        /// is why ViewDisappeared cancels it with a null-conditional call.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesDirectApplyThankYou;
        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Each command getter builds a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand SearchMoreJobsCommand => new MvxAsyncCommand(ExecuteSearchMoreJobsCommandAsync);
        public IMvxAsyncCommand ClickableTextClicked => new MvxAsyncCommand(ExecuteClickableTextClicked);
        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> PersonalizedVacancySavedCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecutePersonalizedVacancySavedCommandAsync);
        public IMvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>> VacancyItemsViewedCommand => new MvxAsyncCommand<List<PersonalizedVacancyItemActionParameter>>(ExecuteVacancyItemsViewedCommandAsync);
        public IMvxAsyncCommand<PersonalizedVacancyItemActionParameter> VacancyItemClickCommand => new MvxAsyncCommand<PersonalizedVacancyItemActionParameter>(ExecuteVacancyItemClickCommandAsync);
        public IMvxAsyncCommand ViewAllSavedVacanciesCommand => new MvxAsyncCommand(ExecuteViewAllSavedVacanciesCommandAsync);
        public string ImageResourceBackgroundImage => new OpcoOverride<string>("direct_apply_thank_you_page.png", "direct_apply_thank_you_page_small.png", "direct_apply_thank_you_page.png");
        public string ScreenTitle => TextService.Format(vacancies_directapplythankyou_title, TextType.Title);
        public string SearchMoreButtonText => TextService.Format(vacancies_directapplythankyou_searchmore_button_action, TextType.Action);

        public string ThankYouTitle => TextService.Format(vacancies_directapplythankyou_thankyou_title, TextType.Title);
        /// <summary>
        /// ThankYouBodyPartOne is only set when the profile has an email; otherwise it stays null.
        /// ClickableText stays null when the contact has neither a phone number nor an email.
        /// </summary>
        public string ThankYouBodyPartOne { get; private set; }
        public string ThankYouBodyPartTwo { get; private set; }
        public string ClickableText { get; private set; }
        public MvxObservableCollection<PersonalizedVacancySection> PersonalizedVacancyResultItems { get; } = new MvxObservableCollection<PersonalizedVacancySection>();

        public bool HasCurve => new OpcoOverrideBool(false,
                                                     true,
                                                     false);

        public bool HasScrollabelDivider => new OpcoOverrideBool(true,
                                                                true,
                                                                false);

        public Color HeaderBackgroundColor => new OpcoOverrideColor(MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandTertiary,
                                                                   MileFen.Core.Resources.OpcoColors.RalrenorColors.BrandPrimary2Shade10,
                                                                   Color.Empty);

        public Color HeaderEndBackgroundColor => new OpcoOverrideColor(MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandTertiary,
                                                                      MileFen.Core.Resources.OpcoColors.RalrenorColors.UIWhite,
                                                                      Color.Empty);

        private bool _showRelatedVacancies;
        public bool ShowRelatedVacancies
        {
            get => _showRelatedVacancies;
            set
            {
                _showRelatedVacancies = value;
                RaisePropertyChanged(() => ShowRelatedVacancies);
            }
        }

        /// <summary>
        /// Set by Prepare and possibly null. Every read uses null-conditional access except the
        /// serialization in ExecuteBackCommand.
        /// </summary>
        private VacancyItem _vacancyItem;

        private string _contactPhoneNumber;
        private string _contactEmail;

        public ScreenType ScreenType => ScreenType.ThankYouPage;

        public VacanciesDirectApplyThankYouViewModel(IServiceErrorHandlingService serviceErrorHandlingService,
                                                     IMvxJsonConverter jsonConverter,
                                                     IUserProfileService userProfileService,
                                                     IVacancyService vacancyService)
        {
            _jsonConverter = jsonConverter;
            _userProfileService = userProfileService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _vacancyService = vacancyService;

            // The helper is given the ScreenType, the same collection instance the view binds to,
            // and the error callback. Because ScreenType is an expression-bodied property, it can
            // be read here before the constructor finishes.
            _personalizedVacanciesHelper = new PersonalizedVacanciesHelper(ScreenType,
                                                                           PersonalizedVacancyResultItems,
                                                                           OnGetAllPersonalizedVacanciesErrorAsync,
                                                                           AnalyticsComponentName);
        }

        public void Prepare(VacancyItem vacancyItem)
        {
            _vacancyItem = vacancyItem;
        }

        /// <summary>
        /// The texts are set before the vacancy load, so they do not wait on the network call that
        /// follows.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            // CurrentUserProfile must return a profile, since Email and FirstName are read from it
            // without a null check.
            var profile = _userProfileService.CurrentUserProfile();
            var personalEmail = profile.Email;
            var personalName = profile.FirstName;
            _contactPhoneNumber = _vacancyItem?.ContactContent?.ContactPerson?.PhoneNumber;
            _contactEmail = _vacancyItem?.ContactContent?.ContactPerson?.Email;

            // The phone number takes priority over the email. For example, with a phone number and
            // an email both present, only the phone text is shown and the phone number becomes
            // ClickableText; the email is ignored.
            if (!string.IsNullOrEmpty(_contactPhoneNumber))
            {
                ThankYouBodyPartTwo = TextService.Format(vacancies_directapplythankyou_thankyou_body2_onlyphone_body, TextType.Body, _contactPhoneNumber);
                ClickableText = _contactPhoneNumber;
            }
            else if (!string.IsNullOrEmpty(_contactEmail))
            {
                ThankYouBodyPartTwo = TextService.Format(vacancies_directapplythankyou_thankyou_body2_onlyemail_body, TextType.Body, _contactEmail);
                ClickableText = _contactEmail;
            }
            else
            {
                // When there is no contact detail, a generic text is used and ClickableText keeps
                // its previous value, which is null on the first run.
                ThankYouBodyPartTwo = TextService.Format(vacancies_directapplythankyou_thankyou_body2_nothing_body, TextType.Body);
            }

            // Body one needs the user's email; the first name is passed as is, even if it is null.
            if (!string.IsNullOrEmpty(personalEmail))
            {
                ThankYouBodyPartOne = TextService.Format(vacancies_directapplythankyou_thankyou_body1_body,
                                                           TextType.Body, new object[] { personalName, personalEmail });
            }

            await GetPersonalizedVacanciesAsync();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // This runs on every appearance, not only the first, so the visible items are
            // re-synced whenever the screen is shown again.
            _personalizedVacanciesHelper.SyncVisibleDataWithLocalStates();
        }

        public override void ViewDisappeared()
        {
            // Cancels an in-flight load. The source is not reset here, and a later Initialize
            // replaces it.
            _cancellationTokenSource?.Cancel();

            base.ViewDisappeared();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            SaveStateToBundle(bundle, nameof(PersonalizedVacancyResultItems), PersonalizedVacancyResultItems);
        }

        /// <summary>
        /// The base signature is void, so Initialize is awaited inside an async void and the caller
        /// cannot observe its exceptions. Rerunning Initialize rebuilds the texts and repeats the
        /// load, because neither is in the bundle. _vacancyItem is not in the bundle either: if
        /// Prepare has not run again, the generic contact text is used and the load is skipped.
        /// </summary>
        protected override async void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            ReloadFromBundle(state, nameof(PersonalizedVacancyResultItems), PersonalizedVacancyResultItems);

            await Initialize();
        }

        /// <summary>
        /// Back navigates forward to the applied vacancy's detail page instead of closing this
        /// screen. It passes the serialized vacancy with ShouldLoadVacancy false, this screen as
        /// the source list, and the tab bar view model as the type to open when that page closes.
        /// </summary>
        protected override async Task ExecuteBackCommand()
        {
            var jsonData = _jsonConverter.SerializeObject(_vacancyItem);
            var navigationParameter = new VacanciesDetailNavigationParameter
            {
                NavigationInfo = jsonData,
                ShouldLoadVacancy = false,
                ViewModelTypeToOpenOnPageClose = typeof(VacanciesTabBarSubViewModel),
                SourceListName = AnalyticsComponentName,
            };

            await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
        }

        private Task ExecuteClickableTextClicked()
        {
            return Task.CompletedTask;
        }

        private async Task ExecuteSearchMoreJobsCommandAsync()
        {
            // CleanNavigate opens the vacancies tab bar with the result tab selected.
            await NavigationService.CleanNavigate<VacanciesTabBarSubViewModel, VacancyTabsNavigationParameter>(
                new VacancyTabsNavigationParameter { Type = typeof(VacanciesResultSubViewModel) });
        }

        /// <summary>
        /// When the vacancy or its id is null or empty, no load happens and no token source is
        /// created, so the cancel in ViewDisappeared does nothing.
        /// </summary>
        private async Task GetPersonalizedVacanciesAsync()
        {
            if (!string.IsNullOrEmpty(_vacancyItem?.Id))
            {
                _cancellationTokenSource = new CancellationTokenSource();

                await _personalizedVacanciesHelper.GetAllPersonalizedVacanciesAsync(_cancellationTokenSource,
                                                                                    false,
                                                                                    OnGetAllPersonalizedVacanciesSuccess,
                                                                                    _vacancyItem?.Id);
            }
        }

        private Task OnGetAllPersonalizedVacanciesSuccess(PersonalizedVacancySection result)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every load failure goes to the shared error handling service, tagged with the name of
        /// the loading method.
        /// </summary>
        private Task OnGetAllPersonalizedVacanciesErrorAsync(ServiceStatus status)
        {
            _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(GetPersonalizedVacanciesAsync));
            return Task.CompletedTask;
        }

        private async Task ExecutePersonalizedVacancySavedCommandAsync(PersonalizedVacancyItemActionParameter parameter)
        {
            // A missing parameter or item is ignored without any message.
            if (parameter == null || parameter.Item == null)
            {
                return;
            }

            await _personalizedVacanciesHelper.SaveVacancyAsync(parameter);
        }

        [SuppressMessage("Roslynator", "RCS1163:Unused parameter.", Justification = "Keep parameter for good practices.")]
        private Task ExecuteVacancyItemsViewedCommand(List<PersonalizedVacancyItemActionParameter> vacancyItemParameters)
        {
            // A null or empty list sends no analytics.
            if (vacancyItemParameters == null || vacancyItemParameters.Count < 1)
            {
                return Task.CompletedTask;
            }

            var ecommerceItems = new List<Dictionary<string, object>>();

            foreach (var vacancyItemParameter in vacancyItemParameters)
            {
                // Example: one call with id "a" twice under the same type adds one analytics item.
                // A later call with "a" under that type sends nothing, while "a" under a different
                // type counts again.
                if (!_viewedVacancies.ContainsKey(vacancyItemParameter.VacancyType))
                {
                    _viewedVacancies[vacancyItemParameter.VacancyType] = new List<string>();
                }

                if (!_viewedVacancies[vacancyItemParameter.VacancyType].Contains(vacancyItemParameter.Item.Id))
                {
                    _viewedVacancies[vacancyItemParameter.VacancyType].Add(vacancyItemParameter.Item.Id);
                    // Unlike the other commands, this method does not check Item for null before
                    // reading its Id.
                    ecommerceItems.Add(vacancyItemParameter.Item.GetEcommmerceForVacancy());
                }
            }

            // The event is only sent when at least one vacancy in this call was new.
            if (ecommerceItems.Count > 0)
            {
                SendAnalytics(AnalyticsEvents.event_view_item_list, new Dictionary<string, object>
                {
                    { AnalyticsEvents.parameter_item_list_id, vacancies_detail_title.Replace(" ", "_") },
                    { AnalyticsEvents.parameter_item_list_name, vacancies_detail_title },
                    { AnalyticsEvents.parameter_items, ecommerceItems },
                });
            }

            return Task.CompletedTask;
        }

        private async Task ExecuteVacancyItemClickCommandAsync(PersonalizedVacancyItemActionParameter parameter)
        {
            if (parameter == null || parameter.Item == null)
            {
                return;
            }

            // A clicked item opens its detail page from its serialized data. Unlike
            // ExecuteBackCommand, no close target or source list name is set.
            var jsonData = _jsonConverter.SerializeObject(parameter.Item);
            var navigationParameter = new VacanciesDetailNavigationParameter
            {
                NavigationInfo = jsonData,
                ShouldLoadVacancy = false,
            };

            await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(navigationParameter);
        }
        
        private async Task ExecuteViewAllSavedVacanciesCommandAsync()
        {
            await NavigationService.Navigate<VacanciesSavedVacanciesViewModel>();
        }

        /// <summary>
        /// This async wrapper lets the command await the synchronous method that returns a Task.
        /// </summary>
        private async Task ExecuteVacancyItemsViewedCommandAsync(List<PersonalizedVacancyItemActionParameter> vacancyItemParameters)
        {
            await ExecuteVacancyItemsViewedCommand(vacancyItemParameters);
        }
    }
}
