/*
 * Runs a five-page tour for employees that ends in a terms page whose accept and cancel buttons
 * use this view model's commands. Prepare loads the button texts and builds the pages, and while
 * the view exists a language-change subscription reloads those texts. Accepting shows an overlay
 * loader and calls NetworkContactService.SignIn with success and failure callbacks. Success sends
 * a join-network analytics event and navigates to MainViewModel, asking it to show the network
 * sub-view; failure hides the loader and passes the status to the shared error handler. Declining
 * sends an analytics event and closes the tour, and skipping records the step at which it
 * happened.
 */
using System;
using System.Collections.Generic;
using MeltaVo.Core.Base;
using MvvmCross.Commands;
using System.Threading.Tasks;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Plugins.Security;
using MvvmCross;
using MvvmCross.IoC;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.ViewModels.Tour
{
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkTourViewModel : BaseTourViewModel
    {
        #region AnalyticsConstants

        public const string AnalyticsComponentName = "networktour";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeSlidingAlert = "slidingalert";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsFunctionalitySkipTour = "skiptour";
        private const string AnalyticsFunctionalityJoinNetwork = "joinnetwork";
        private const string AnalyticsFunctionalityDoNotJoinNetwork = "donotjoinnetwork";

        #endregion

        #region TranslationKeys

        private const string TranslationKeyScreentitle = "network.tour.screentitle";
        private const string TranslationKeyMoreInfoText = "network.profile.moreinfo.label.message";
        private const string TranslationKeySave = "network.profile.save.button.message";
        private const string TranslationKeyCloseTourText = "networktour.close.text";

        #endregion

        private string _saveText = string.Empty;
        private string _closeTourText = string.Empty;

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        /// <summary>
        /// Each GetTourPages call rebuilds the pages, and these fields hold the most recent
        /// instances.
        /// </summary>
        TourPage _page1;
        TourPage _page2;
        TourPage _page3;
        TourPage _page4;
        TourPage _networkTourFinishedPage;

        private bool _isLoading;
        private MvxCommand<bool> _acceptButtonCommand;
        private MvxAsyncCommand _dontAcceptButtonCommand;
        private MvxCommand _registerTourSkippedCommand;
        /// <summary>
        /// Cached by GetMvxMessenger so that subscribing and unsubscribing use the same messenger
        /// instance.
        /// </summary>
        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _languageChangeSubscriptionToken;

        public override string ScreenTitle => Text.Get(TranslationKeyScreentitle);

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public override void Prepare()
        {
            base.Prepare();
            LoadTranslations();
            // Page titles and bodies are read here, when the pages are built; a later language
            // change reloads only the two button texts.
            TourPages = GetTourPages();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();

            SubscribeForLiveLanguageUpdates();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            UnSubscribeForLiveLanguageUpdates();
        }

        private IMvxMessenger GetMvxMessenger()
        {
            if (_messenger == null)
            {
                _messenger = DependencyUtils.Resolve<IMvxMessenger>();
            }

            return _messenger;
        }

        private void SubscribeForLiveLanguageUpdates()
        {
            _languageChangeSubscriptionToken = GetMvxMessenger().Subscribe<MvxLanguageChangedMessage>(OnLanguageChanged);
        }

        private void UnSubscribeForLiveLanguageUpdates()
        {
            IMvxMessenger messenger = GetMvxMessenger();
            if (_languageChangeSubscriptionToken != null && messenger != null)
            {
                messenger.Unsubscribe<MvxLanguageChangedMessage>(_languageChangeSubscriptionToken);
                _languageChangeSubscriptionToken.Dispose();
            }
        }

        private void OnLanguageChanged(MvxLanguageChangedMessage languageChange)
        {
            LoadTranslations();
        }

        private void LoadTranslations()
        {
            // Assigning through the setters raises property changes, so bound labels update when a
            // language change arrives.
            SaveButtonText = Text.Get(TranslationKeySave);
            TranslatedTourText = Text.Get(TranslationKeyCloseTourText);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public string SaveButtonText
        {
            get => _saveText; private set
            {
                _saveText = value;
                RaisePropertyChanged(() => SaveButtonText);
            }
        }

        public string TranslatedTourText
        {
            get => _closeTourText; private set
            {
                _closeTourText = value;
                RaisePropertyChanged(() => TranslatedTourText);
                // CloseTourText reads the same field, so its change is raised here too.
                RaisePropertyChanged(() => CloseTourText);
            }
        }

        /// <summary>
        /// Has no setter of its own; it changes only through TranslatedTourText.
        /// </summary>
        public override string CloseTourText
        {
            get => _closeTourText;
        }

        public IMvxCommand AcceptButtonCommand => _acceptButtonCommand
            ?? (_acceptButtonCommand = new MvxCommand<bool>(async (accepted) => await ExcuteAcceptButtonCommandAsync(accepted)));

        public IMvxCommand DontAcceptButtonCommand => _dontAcceptButtonCommand
            ?? (_dontAcceptButtonCommand = new MvxAsyncCommand(DontAcceptTerms));

        public IMvxCommand RegisterTourSkippedCommand => _registerTourSkippedCommand
            ?? (_registerTourSkippedCommand = new MvxCommand(RegisterTourSkipped));

        protected override List<TourPage> GetTourPages()
        {
            #region Initialize page data

            _page1 = new TourPage
            {
                Title = Text.Get("networktour.page1.title"),
                BodyText1 =  Text.Get("networktour.page1.text"),
                RoundedImageName1 = "network_tour_stap1",
            };


            _page2 = new TourPage
            {
                Title = Text.Get("networktour.page2.title"),
                BodyText1 = Text.Get("networktour.page2.text"),
                RoundedImageName1 = "network_tour_stap2",
            };

            _page3 = new TourPage
            {
                Title = Text.Get("networktour.page3.title"),
                BodyText1 = Text.Get("networktour.page3.text"),
                RoundedImageName1 = "network_tour_stap3",
            };

            _page4 = new TourPage
            {
                Title = Text.Get("networktour.page4.title"),
                BodyText1 = Text.Get("networktour.page4.text"),
                RoundedImageName1 = "network_tour_stap4",
            };

            // Only this page has IsFinishPage set, and its buttons reuse the lazily created
            // commands, so every rebuild shares the same command instances.
            _networkTourFinishedPage = new NetworkTourFinishedPage
            {
                IsFinishPage = true,
                AcceptButtonCommand = AcceptButtonCommand,
                CancelButtonCommand = DontAcceptButtonCommand
            };

            #endregion

            // Order sets the tour position: the info pages are at 0 to 3 and the terms page is at
            // 4.
            return new List<TourPage> { _page1, _page2, _page3, _page4, _networkTourFinishedPage };
        }

        private void RegisterTourSkipped()
        {
            // CurrentPosition is zero-based, so skipping on the first page (position 0) sends
            // "step1", and on the terms page (position 4) it sends "step5".
            var step = "step" + (CurrentPosition + 1).ToString();
            // The key follows component.control.functionality.action, which here gives
            // "networktour.button.skiptour.click".
            var analyticsKey = string.Join(
                ".", new[] { AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalitySkipTour, AnalyticsActionTypeClick });
            // add current step
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary { { "override.label", step } });
        }

        /// <summary>
        /// Hides the overlay loader shown by ExcuteAcceptButtonCommandAsync before the error status
        /// is handled.
        /// </summary>
        private async Task HandleFinishFailure(ServiceStatus status)
        {
            IsLoading = false;
            LoadingManager.HideOverlayLoader();
            await HandleErrorServiceResponse(status);
        }

        private async Task ExcuteAcceptButtonCommandAsync(bool accepted)
        {
            // With accepted false, nothing happens: no loader appears and no analytics are sent.
            if (accepted)
            {
                LoadingManager.ShowOverlayLoader();

                // SignIn receives both callbacks; the service decides which one runs.
                await NetworkContactService.SignIn(HandleFinishSuccess, HandleFinishFailure);
            }
        }

        private async Task DontAcceptTerms()
        {
            var analyticsKey = string.Join(".", new[] { AnalyticsComponentName, AnalyticsControlTypeButton, AnalyticsFunctionalityDoNotJoinNetwork, AnalyticsActionTypeClick });
            AnalyticsService.Send(analyticsKey);
            // The tour is closed without any sign-in attempt.
            await MvxNavigationService.Close(this);
        }

        public async Task HandleFinishSuccess()
        {
            LoadingManager.HideOverlayLoader();

            var analyticsKey = string.Join(
                    ".",
                    new[] {
                    AnalyticsComponentName,
                    AnalyticsControlTypeButton,
                    AnalyticsFunctionalityJoinNetwork,
                    AnalyticsActionTypeClick });

            AnalyticsService.Send(analyticsKey);

            var navigationObject = new NavigationObject();
            // The target is given as a full type name string, and Data is left null.
            navigationObject.NavigateToModelType = typeof(SubViewModels.Network.NetworkSubViewModel).FullName;

            // Navigates to MainViewModel with the object as its parameter, rather than closing the
            // tour as DontAcceptTerms does.
            await DependencyUtils.Resolve<ISecuredNavigator>().NavigateToCleanViewModel<MainViewModel, NavigationObject>(navigationObject);
        }
    }
}
