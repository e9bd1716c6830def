/*
 * Drives the tab of the ID document verification flow where the user picks a document type
 * (identity card or passport) and the country that issued it, then submits both to the onboarding
 * service. When the tab appears it takes the country from the static
 * OnlineOnboardingOverviewViewModel.SelectedIDCountry, loads the document types into Items once,
 * and then applies any country picked on the country search screen, read back from temporary
 * storage. Continue registers the country with the service only when it differs from the stored
 * one, then the document type. On success it copies file requirements and photo orientation into
 * static fields of DocumentVerificationTabBarViewModel and publishes a next-step navigation
 * message. Selection state is saved to and restored from the bundle, and a help command fetches a
 * support shortcut whose replies become buttons that open the support screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.CountrySearch;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;

namespace MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    public class DocumentVerificationDocumentTypeSelectionViewModel : BaseTabViewModel
    {
        /// <summary>
        /// Starts true so Continue stays disabled until a document type is picked; after that the
        /// SelectedDocumentType setter keeps it in step.
        /// </summary>
        bool _isButtonDisabled = true;

	    public static string AnalyticsComponentName => ScreenAnalytics.DocumentVerificationDocumentTypeSelection;

	    readonly IMvxMessenger _mvxMessenger;
        readonly IOnboardingService _onboardingService;
        readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        readonly ISupportService _supportService;
        readonly ITemporaryDataService _temporaryDataService;
        MvxObservableCollection<IdentificationDocumentTypeState> _items = new();
        
        /// <summary>
        /// Null means the supported countries have not been fetched yet, so the change-country
        /// command fetches them on first use and reuses this list afterwards.
        /// </summary>
        List<AdminCountry> _allowedCountries;
        /// <summary>
        /// Replies from the last support shortcut, kept so a tapped reply button can be matched
        /// back to its full reply by FlowId.
        /// </summary>
        List<SupportUserReply> _userReplies;

        AdminCountry _selectedCountry;
        string _selectedCountryName;
        /// <summary>
        /// Both orientation flags are set when a document type is clicked and handed to the tab bar
        /// view model once the type is accepted.
        /// </summary>
        bool _frontsideDocumentPhotoHorizontal;
        bool _backsideDocumentPhotoHorizontal;
        MvxNotifyTask _loaderTask;
		IdentificationDocumentType? _selectedDocumentType;
        private string _quickSupportTitleText;

		public string BodyText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_body, TextType.Body);
		public string SecondBodyText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_second_body, TextType.Body);
		public string ChangeCountryText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_change_country_action, TextType.Action);
		public string ButtonText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_selectdocument_next_button, TextType.Action);
		public string HelpText => TextService.Format(Messages.Messages.onboarding_online_identification_uploadidentity_helptext_action, TextType.Action);

        public Color NavigationalListItemTextTintColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.UIGrey60, ColorSets.BrandColor);
        public Color NavigationalListItemLeftImageTintColor => ColorSets.BrandColor;
        public Color NavigationalListItemRightImageTintColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, ColorSets.BrandColor);
        public string HelpImageResource => "basic_help";

        public AdminCountry SelectedCountry
        {
            get => _selectedCountry;
            // The related texts are refreshed on every assignment, even when SetProperty sees an
            // unchanged value, so item descriptions always follow the current country.
            set
            {
                SetProperty(ref _selectedCountry, value);
                UpdateSelectedCountryRelatedTexts();
            }
        }

        public string SelectedCountryName
        {
            get => _selectedCountryName;
            set
            {
                _selectedCountryName = value;
                RaisePropertyChanged(() => SelectedCountryName);
            }
        }

	    public bool FrontsideDocumentPhotoHorizontal
        {
            get => _frontsideDocumentPhotoHorizontal;
            set
            {
                _frontsideDocumentPhotoHorizontal = value;
                RaisePropertyChanged(() => FrontsideDocumentPhotoHorizontal);
            }
        }

	    public bool BacksideDocumentPhotoHorizontal
        {
            get => _backsideDocumentPhotoHorizontal;
            set
            {
                _backsideDocumentPhotoHorizontal = value;
                RaisePropertyChanged(() => BacksideDocumentPhotoHorizontal);
            }
        }

	    public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set
            {
                _isButtonDisabled = value;
                RaisePropertyChanged(() => IsButtonDisabled);
            }
        }

	    public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

	    /// <summary>
	    /// Setting a value recomputes IsButtonDisabled, so a null selection disables the Continue
	    /// button again.
	    /// </summary>
	    public IdentificationDocumentType? SelectedDocumentType
        {
            get => _selectedDocumentType;
            set
            {
                _selectedDocumentType = value;
                IsButtonDisabled = !SelectedDocumentType.HasValue;
                    
                RaisePropertyChanged(() => SelectedDocumentType);
            }
        }

	    public MvxObservableCollection<IdentificationDocumentTypeState> Items 
	    { 
		    get => _items; 
		    set
		    {
			    _items = value;
                RaisePropertyChanged(() => Items);
		    } 
	    }

	    public string QuickSupportTitleText
        {
            get { return _quickSupportTitleText; }
            set
            {
                _quickSupportTitleText = value;
                RaisePropertyChanged(() => QuickSupportTitleText);
            }
        }


	    public IMvxAsyncCommand<IdentificationDocumentTypeState> DocumentTypeClickCommand =>
            new MvxAsyncCommand<IdentificationDocumentTypeState>(ExecuteDocumentTypeClickCommandAsync);

	    public IMvxAsyncCommand<SupportUserReplyButton> SupportUserReplyButtonCommand => 
		    new MvxAsyncCommand<SupportUserReplyButton>(HandleSupportUserReplyButtonClickCommand);

	    public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(ExecuteContinueCommandAsync);
        public IMvxAsyncCommand ChangeCountryClickCommand => new MvxAsyncCommand(ExecuteChangeCountryCommandAsync);
        public IMvxAsyncCommand HelpClickCommand => new MvxAsyncCommand(ExecuteHelpCommandAsync);

	    public IMvxAsyncCommand CloseQuickSupportCommand => new MvxAsyncCommand(ExecuteCloseQuickSupportCommand);

	    /// <summary>
	    /// Subscribers receive the reply buttons built from the latest support shortcut step; the
	    /// list is empty when the reply had none.
	    /// </summary>
	    public event EventHandler<List<SupportUserReplyButton>> OnOpenQuickSupportCommandSuccess;
	    /// <summary>
	    /// Raised with null event args just before the support screen is navigated to.
	    /// </summary>
	    public event EventHandler WillNavigateToSupportView;

	    public DocumentVerificationDocumentTypeSelectionViewModel(
		    IMvxMessenger mvxMessenger,
            IOnboardingService onboardingService, 
            IServiceErrorHandlingService serviceErrorHandlingService,
            ISupportService supportService, 
            ITemporaryDataService temporaryDataService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _supportService = supportService;
            _temporaryDataService = temporaryDataService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        
        /// <summary>
        /// Order matters. The country is set first so the items built by the loader can take its
        /// descriptions. Items are fetched only when empty, so a list restored from the bundle or
        /// loaded earlier is kept. The stored country search filter is applied last, so a country
        /// picked on the search screen wins over the shared one.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            if (SelectedCountry == null)
            {
                SelectedCountry = OnlineOnboardingOverviewViewModel.SelectedIDCountry;
            }
            
            if (Items.Count == 0)
            {
                CreateLoaderTask(_onboardingService.GetIdentificationDocumentTypesAsync(OnGetIdentificationDocumentTypesSuccess, 
	                OnGetIdentificationDocumentTypesFailure));
                await LoaderTask.Task;
            }

            await LoadCountrySearchFilter();
            
        }

        /// <summary>
        /// Both the tab's own country and the shared static country are saved, so the Continue
        /// comparison between them still works after the state is restored.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
		{
			base.SaveStateToBundle(bundle);
			SaveStateToBundle(bundle, nameof(SelectedDocumentType), SelectedDocumentType);
			SaveStateToBundle(bundle, nameof(Items), Items);
			SaveStateToBundle(bundle, nameof(_allowedCountries), _allowedCountries);
			SaveStateToBundle(bundle, nameof(SelectedCountry), SelectedCountry);
			SaveStateToBundle(bundle, nameof(OnlineOnboardingOverviewViewModel.SelectedIDCountry), OnlineOnboardingOverviewViewModel.SelectedIDCountry);
		}

		protected override void ReloadFromBundle(IMvxBundle state)
		{
			base.ReloadFromBundle(state);
            // Going through the property setter also restores the disabled state of the Continue
            // button.
            SelectedDocumentType = ReloadFromBundle(state, nameof(SelectedDocumentType), SelectedDocumentType);
            
            // Items gets an empty collection when null so the following call receives a non-null
            // collection; unlike the other calls, its return value is not assigned.
            if (Items == null)
            {
	            Items = new MvxObservableCollection<IdentificationDocumentTypeState>();
            }
            
			ReloadFromBundle(state, nameof(Items), Items);
			_allowedCountries = ReloadFromBundle(state, nameof(_allowedCountries), _allowedCountries);
			// Runs after Items is reloaded, so the setter rewrites the restored items' country
			// descriptions.
			SelectedCountry = ReloadFromBundle(state, nameof(SelectedCountry), SelectedCountry);
			OnlineOnboardingOverviewViewModel.SelectedIDCountry = ReloadFromBundle(state, nameof(OnlineOnboardingOverviewViewModel.SelectedIDCountry), OnlineOnboardingOverviewViewModel.SelectedIDCountry);
		}

		/// <summary>
		/// With no country selected it returns at once and leaves the name and descriptions as they
		/// were. For example, with a country set, an IdentityCard item gets DescriptionIdCard and
		/// any other type, such as Passport, gets DescriptionPassport.
		/// </summary>
		private void UpdateSelectedCountryRelatedTexts()
		{
			if (SelectedCountry == null) return;

			SelectedCountryName = TextService.Format(SelectedCountry?.Name, TextType.Body);

			if (Items?.Count > 0)
			{
				foreach (var item in Items)
				{
					item.DocumentCountryDescription = SelectedCountry != null ? 
						(item.DocumentType == IdentificationDocumentType.IdentityCard ? 
							SelectedCountry.DescriptionIdCard : SelectedCountry.DescriptionPassport) : null;
				}
			}
		}

		/// <summary>
		/// An empty response shows a general error toast and leaves Items untouched. Otherwise each
		/// type is wrapped in a state object carrying the current country's description, and Items
		/// is replaced on the main thread because it is bound to the view.
		/// </summary>
		private async Task OnGetIdentificationDocumentTypesSuccess(List<IdentificationDocumentType> identificationDocumentTypes)
		{
			if (identificationDocumentTypes.Count == 0)
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetIdentificationDocumentTypesSuccess));
				return;
			}
			
			var result = new List<IdentificationDocumentTypeState>();
			foreach (var type in identificationDocumentTypes)
			{
				result.Add(new IdentificationDocumentTypeState
				{
					DocumentType = type,
					DocumentCountryDescription = SelectedCountry != null ? 
						type == IdentificationDocumentType.IdentityCard
						? SelectedCountry.DescriptionIdCard
						: SelectedCountry.DescriptionPassport : null	
				});
			}
			await InvokeOnMainThreadAsync(() => Items.ReplaceWith(result));

			if (Items.Count == 0)
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnGetIdentificationDocumentTypesSuccess));
			}
		}

		/// <summary>
		/// Error handling for this and the other service failures runs on the main thread, since it
		/// may show UI.
		/// </summary>
		private async Task OnGetIdentificationDocumentTypesFailure(ServiceStatus serviceStatus)
		{
			await InvokeOnMainThreadAsync(async () =>
			{
				await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetIdentificationDocumentTypesAsync));
			});
		}

		/// <summary>
		/// With no country selected it only shows a toast. When the country code differs from the
		/// stored one, which includes the case of no stored country, the country is sent first and
		/// the document type follows from OnSelectIdentityDocumentCountrySuccess. Otherwise only
		/// the type is sent. The type sent is the static ChosenIdentificationDocumentType that the
		/// click handler sets.
		/// </summary>
		private async Task ExecuteContinueCommandAsync()
		{
			if (SelectedCountry == null) 
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(ExecuteContinueCommandAsync));
				return;
			}

			if (SelectedCountry.Code != OnlineOnboardingOverviewViewModel.SelectedIDCountry?.Code)
			{
				CreateLoaderTask(_onboardingService.SelectIdentityDocumentCountryAsync(SelectedCountry,
					OnSelectIdentityDocumentCountrySuccess, OnSelectIdentityDocumentCountryFailure));
			}
			else
			{
				CreateLoaderTask(_onboardingService.SelectIdentificationDocumentType(OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType,
					OnSelectIdentificationDocumentTypeSuccess, OnSelectIdentificationDocumentTypeFailure));
			}
			
			await LoaderTask.Task;
		}

		/// <summary>
		/// The first tap fetches the supported countries and opens the search page from the success
		/// callback; later taps open it straight from the cached list.
		/// </summary>
		private async Task ExecuteChangeCountryCommandAsync()
		{
			if (_allowedCountries == null)
			{
				CreateLoaderTask(_onboardingService.GetSupportedIdentityDocumentCountriesAsync(OnGetSupportedIdentityDocumentCountriesSuccess, 
					OnGetSupportedIdentityDocumentCountriesFailure));
				await LoaderTask.Task;
			}
			else
			{
				await OpenCountrySearchPage();
			}
		}

		/// <summary>
		/// The list is cached even when empty; OpenCountrySearchPage then shows a toast instead of
		/// navigating, and later taps do not fetch it again.
		/// </summary>
		private async Task OnGetSupportedIdentityDocumentCountriesSuccess(List<AdminCountry> result)
		{
			_allowedCountries = result;

			await OpenCountrySearchPage();
		}

		private async Task OnGetSupportedIdentityDocumentCountriesFailure(ServiceStatus serviceStatus)
		{
			await InvokeOnMainThreadAsync(async () =>
			{
				await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetSupportedIdentityDocumentCountriesAsync));
			});
		}

        /// <summary>
        /// The search page receives the allowed countries and returns its choice through temporary
        /// storage, which LoadCountrySearchFilter reads when the tab appears again.
        /// </summary>
        private async Task OpenCountrySearchPage()
		{
			if (_allowedCountries?.Count > 0)
			{
				await NavigationService.Navigate<CountrySearchViewModel, CountrySearchNavigationParameter>
					(new CountrySearchNavigationParameter
					{
						AllowedCountries = _allowedCountries,
						SearchScenario = CountrySearchScenario.DocumentIssuedCountry
					});
			}
			else
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OpenCountrySearchPage));
			}
		}
		
		/// <summary>
		/// Analytics are sent before the shortcut request, so a tap is recorded whether the request
		/// succeeds or fails.
		/// </summary>
		private async Task ExecuteHelpCommandAsync()
		{
			SendAnalytics(AnalyticsEvents.event_tap_use_different_document);
			await _supportService.GetShortcutStepAsync(SupportShortcutType.Onboarding_ID, GetSupportShortcutStepSuccess, GetSupportShortcutStepFailure);
		}
		
		private async Task GetSupportShortcutStepFailure(ServiceStatus status)
		{
			await _serviceErrorHandlingService.HandleErrorServiceResponse(status, nameof(_supportService.GetShortcutStepAsync));
		}

		/// <summary>
		/// A null reply leaves the title and stored replies null and raises the event with an empty
		/// button list.
		/// </summary>
		private Task GetSupportShortcutStepSuccess(SupportAppReply result)
		{
			QuickSupportTitleText = result?.MessageText;
			_userReplies = result?.UserReplies;
			var replyButtons = CreateReplyButtons(_userReplies);
			OnOpenQuickSupportCommandSuccess?.Invoke(this, replyButtons);

			return Task.CompletedTask;
		}

		/// <summary>
		/// Every button shares the same command and carries its FlowId, which the click handler
		/// uses to find the reply it came from.
		/// </summary>
		private List<SupportUserReplyButton> CreateReplyButtons(List<SupportUserReply> replies)
		{
			var result = new List<SupportUserReplyButton>();
			if (replies?.Count > 0)
			{
				foreach (var reply in replies)
				{
					result.Add(new SupportUserReplyButton
					{
						ActionText = reply.ActionText,
						ClickCommand = SupportUserReplyButtonCommand,
						FlowId = reply.FlowId,
					});
				}
			}
			
			return result;
		}

		/// <summary>
		/// The event is raised before the lookup and navigation. The first stored reply with the
		/// button's FlowId is serialized to JSON and passed to the support screen as a string
		/// parameter.
		/// </summary>
		private async Task HandleSupportUserReplyButtonClickCommand(SupportUserReplyButton button)
		{
			WillNavigateToSupportView?.Invoke(this, null);
			var reply = _userReplies?.FirstOrDefault(r => r.FlowId == button.FlowId);
			SendAnalytics(AnalyticsEvents.event_tap_use_different_document_question,
				new Dictionary<string, object>
				{
					{AnalyticsEvents.parameter_link_title, reply.ActionText }
				});
			var serializedObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(reply);
			await NavigationService.Navigate<SupportViewModel, string>(serializedObject);
		}

		/// <summary>
		/// Storing the country in the shared static field means a later Continue with the same
		/// country skips this request. The document type request is then chained directly with the
		/// same callbacks the Continue command uses.
		/// </summary>
		private async Task OnSelectIdentityDocumentCountrySuccess(SelectIdentityDocumentResult result)
		{
			if (result == SelectIdentityDocumentResult.Success)
			{
				OnlineOnboardingOverviewViewModel.SelectedIDCountry = SelectedCountry;
				await _onboardingService.SelectIdentificationDocumentType(
					OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType,
					OnSelectIdentificationDocumentTypeSuccess, OnSelectIdentificationDocumentTypeFailure);
			}
			else
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSelectIdentityDocumentCountrySuccess));
			}
		}

		private async Task OnSelectIdentityDocumentCountryFailure(ServiceStatus serviceStatus)
		{
			await InvokeOnMainThreadAsync(async () =>
			{
				await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SelectIdentityDocumentCountryAsync));
			});
		}

		/// <summary>
		/// The onboarding step analytics are sent before the result is checked, so accepted and
		/// rejected selections are both reported.
		/// </summary>
		private async Task OnSelectIdentificationDocumentTypeSuccess(SelectIdentityDocumentTypeResultData selectIdentityDocumentTypeResultData)
		{
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, 
	            "2.2", 
	            AnalyticsEvents.value_step_flow_name_document_verification, 
	            OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType.ToString());
			if (selectIdentityDocumentTypeResultData.SelectIdentityDocumentTypeResult == SelectIdentityDocumentTypeResult.Success)
			{
				// These static fields are the hand-off to the tab bar view model; they are written
				// only when the service accepts the type.
				DocumentVerificationTabBarViewModel.FileRequirements = selectIdentityDocumentTypeResultData.FileRequirements;
				DocumentVerificationTabBarViewModel.FrontsideDocumentPhotoHorizontal = FrontsideDocumentPhotoHorizontal;
				DocumentVerificationTabBarViewModel.BacksideDocumentPhotoHorizontal = BacksideDocumentPhotoHorizontal;

				// Navigation to the next tab is requested through the messenger.
				_mvxMessenger
					.Publish(new OnlineOnboardingTabNavigationMessage(this)
						{NavigationType = OnlineOnboardingTabNavigationType.NextStep});
            }
			else
			{
				await AppToastService.ShowToastForGeneralError(AnalyticsComponentName, nameof(OnSelectIdentificationDocumentTypeSuccess));
			}
		}

		private async Task OnSelectIdentificationDocumentTypeFailure(ServiceStatus serviceStatus)
		{
			await InvokeOnMainThreadAsync(async () =>
			{
				await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.SelectIdentificationDocumentType));
			});
		}
			
		/// <summary>
		/// A null state is ignored. Otherwise the clicked type is selected and only items of that
		/// type are checked, so at most one type appears checked.
		/// </summary>
		private Task ExecuteDocumentTypeClickCommandAsync(IdentificationDocumentTypeState identificationDocumentTypeState)
		{
			if (identificationDocumentTypeState == null) return Task.CompletedTask;
			
			SelectedDocumentType = identificationDocumentTypeState.DocumentType;

			if (SelectedDocumentType != null)
			{
				foreach (var item in Items)
				{
					if (item.DocumentType == SelectedDocumentType)
					{
						item.IsChecked = true;
					}
					else
					{
						item.IsChecked = false;
					}
				}	
			}

			// An identity card is marked horizontal on both sides; a passport is horizontal on the
			// front and not on the back. Any other type leaves the shared choice and both flags
			// unchanged.
			switch (SelectedDocumentType)
			{
				case IdentificationDocumentType.IdentityCard:
					OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType = IdentificationDocumentType.IdentityCard;
					FrontsideDocumentPhotoHorizontal = true;
					BacksideDocumentPhotoHorizontal = true;
					break;
				case IdentificationDocumentType.Passport:
					OnlineOnboardingOverviewViewModel.ChosenIdentificationDocumentType = IdentificationDocumentType.Passport;
					FrontsideDocumentPhotoHorizontal = true;
					BacksideDocumentPhotoHorizontal = false;
					break;
			}
			return Task.CompletedTask;
		}
		
		private Task ExecuteCloseQuickSupportCommand()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// Returns true when a stored search filter exists and false otherwise. The country is
		/// replaced only when the codes differ, which avoids needless text refreshes. If the filter
		/// holds no country while one is selected, the codes differ and SelectedCountry becomes
		/// null.
		/// </summary>
		private Task<bool> LoadCountrySearchFilter()
		{
			return Task.Run(async () =>
			{
				var countrySearchFilter = await _temporaryDataService.LoadSelection<CountrySearchNavigationParameter>(
					"StorageKeyCountrySearch");

				if (countrySearchFilter != null)
				{
					if (SelectedCountry?.Code != countrySearchFilter.SelectedCountry?.Code)
					{
						SelectedCountry = countrySearchFilter.SelectedCountry;
					}

                    return true;
				}

				return false;
			});
		}
		
		/// <summary>
		/// The task passed in has already started; the wrapper awaits it so LoaderTask reflects its
		/// progress, and callers await LoaderTask.Task to wait for it.
		/// </summary>
		private void CreateLoaderTask(Task asyncTask)
		{
			LoaderTask = MvxNotifyTask.Create(async () =>
			{
				await asyncTask;
			});
		}
    }
}
