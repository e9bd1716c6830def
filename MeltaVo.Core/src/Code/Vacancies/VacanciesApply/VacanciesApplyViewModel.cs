/*
 * Drives the screen where a user applies to a vacancy on a web page. Navigation hands in a vacancy
 * id through Prepare, and Initialize, or ReloadFromBundle after state restoration, asks
 * IVacancyService for the apply URL inside a notify task exposed as LoaderTask. The service
 * reports back through two callbacks: success stores the VacancyApplyInfo on the main thread, and
 * failure lets the error handling service process the status before running BackCommand. The view
 * model also builds a script for the loaded page and offers methods to close, return to the
 * vacancies list or open another vacancy linked from the page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Maui.ApplicationModel;

using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

using MeltaVo.Core.Base.MvxMessages;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.Common.VacanciesService;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Vacancies.VacanciesApply
{
    public class VacanciesApplyViewModel : BaseViewModel, IMvxViewModel<VacanciesApplyNavigationParameter>
    {
        private readonly IVacancyService _vacancyService;
        private readonly IMvxMessenger _messenger;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        public static string AnalyticsComponentName => ScreenAnalytics.VacanciesApplyOnWeb;

        private string _vacancyId;
        /// <summary>
        /// Set by ReloadFromBundle, which already starts the fetch, so a following Initialize skips
        /// a second fetch; Initialize clears it again.
        /// </summary>
        private bool _restored;

        /// <summary>
        /// Exposed through change notification; HideLoadingIndicator sets it to null.
        /// </summary>
        private MvxNotifyTask _loaderTask;

        private VacancyApplyInfo _vacancyApplyInfo;

        private string ScreenTitleText => TextService.Format(Messages.Messages.vacancy_apply_screen_title, TextType.Default);

        public MvxNotifyTask LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }

        public VacancyApplyInfo VacancyApplyInfo
        {
            get => _vacancyApplyInfo;
            // Raises PropertyChanged on every assignment, even when the same object is set again,
            // unlike SetProperty.
            set
            {
                _vacancyApplyInfo = value;
                RaisePropertyChanged(() => VacancyApplyInfo);
            }
        }

        public string ScreenTitle => ScreenTitleText;

        public string JavaScriptToManipulateHtml
        {
            get
            {
                int? major = null;
                int? minor = null;
                int? patch = null;

                string version = VersionTracking.CurrentVersion;

                // Removes every element with class hide-app and the element with id st_popup, each
                // only when found.
                string javaScript = "var hideAppElements = document.querySelectorAll('.hide-app');" +
                                    "if (hideAppElements != null) {" +
                                    "for (var i = 0; i < hideAppElements.length; i++) {" +
                                    "hideAppElements[i].parentElement.removeChild(hideAppElements[i]);" +
                                    "}" +
                                    "}" +
                                    "var cookiePopup = document.getElementById('st_popup');" +
                                    "if (cookiePopup != null) {" +
                                    "cookiePopup.parentElement.removeChild(cookiePopup);" +
                                    "}";

                if (!string.IsNullOrEmpty(version))
                {
                    string[] versionParts = version.Split('.');
                    // Needs at least three dot-separated parts; extra parts are ignored, and with
                    // fewer no version is added to the script.
                    if (versionParts.Length >= 3)
                    {
                        major = Convert.ToInt16(versionParts[0]);
                        minor = Convert.ToInt16(versionParts[1]);
                        patch = Convert.ToInt16(versionParts[2]);
                    }
                }

                if (major.HasValue && minor.HasValue && patch.HasValue)
                {
                    // E.g. "4.10.2" appends window['appVersionNumber'] = {major: 4,minor:
                    // 10,patch: 2} to the script.
                    javaScript += $"window['appVersionNumber'] = {{major: {major},minor: {minor},patch: {patch}}}";
                }

                return javaScript;
            }
        }

        public VacanciesApplyViewModel(IVacancyService vacancyService, IMvxMessenger messenger, IDeviceInfoService deviceInfoService, IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _vacancyService = vacancyService;
            _messenger = messenger;
            _deviceInfoService = deviceInfoService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public void Prepare(VacanciesApplyNavigationParameter parameter)
        {
            // A null parameter or empty id leaves any earlier id in place.
            if (parameter != null && !string.IsNullOrEmpty(parameter.VacancyId))
            {
                _vacancyId = parameter.VacancyId;
            }
        }

        public override async Task Initialize()
        {
            // With no id nothing is fetched and LoaderTask stays unset.
            if (_vacancyId == null)
            {
                return;
            }

            if (_restored)
            {
                _restored = false;
                return;
            }

            await GetVacancyUrlFromApi();
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Both save and reload key the id by the field's name, so renaming the field changes
            // the stored key.
            SaveStateToBundle(bundle, nameof(_vacancyId), _vacancyId);
        }

        protected override async void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            
            _restored = true;
            _vacancyId = ReloadFromBundle(state, nameof(_vacancyId), _vacancyId);

            if (!string.IsNullOrEmpty(_vacancyId))
            {
                await GetVacancyUrlFromApi();
            }
        }
        
        public void HideLoadingIndicator()
        {
            LoaderTask = null;
        }

        public async Task ReturnToVacancyDetails()
        {
            await NavigationService.Close(this);
        }

        public async Task ReturnToVacanciesOverview()
        {
            // On iOS the list-page request is published before closing; elsewhere the page closes
            // first and the request follows after a short wait.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                _messenger.Publish(new RequestNavigateToVacanciesListPageMessage(this));
                await NavigationService.Close(this);
            }
            else
            {
                // Close the current view
                await NavigationService.Close(this);
                
                // Small delay to make sure all pages have been closed
                await Task.Delay(75);
                
                _messenger.Publish(new RequestNavigateToVacanciesListPageMessage(this));
            }
        }

        public async Task OpenOtherVacancyDetail(string fullVacancyUrl)
        {
            if (!string.IsNullOrEmpty(fullVacancyUrl))
            {
                // Only a URL from which UrlUtilities extracts a non-empty id leads anywhere;
                // otherwise the method does nothing.
                string vacancyId = UrlUtilities.GetVacancyIdentifierForUrl(fullVacancyUrl);
                
                if (!string.IsNullOrEmpty(vacancyId))
                {
                    // A VacancyItem holding just the id is serialized as navigation info; its
                    // JsonIgnore display properties stay out of the JSON.
                    string jsonData = JsonConverter.SerializeObject(new VacancyItem
                    {
                        Id = vacancyId
                    });

                    // Only the id is known at this point, so ShouldLoadVacancy is set to true;
                    // closing is directed to the tab bar sub view model.
                    VacanciesDetailNavigationParameter parameter = new VacanciesDetailNavigationParameter
                    {
                        NavigationInfo = jsonData,
                        ShouldLoadVacancy = true,
                        ViewModelTypeToOpenOnPageClose = typeof(VacanciesTabBarSubViewModel)
                    };


                    await NavigationService.Navigate<VacanciesDetailViewModel, VacanciesDetailNavigationParameter>(parameter);
                }
            }
        }

        private async Task GetVacancyUrlFromApi()
        {
            // Waits 100 ms, so LoaderTask is assigned only after that pause.
            await Task.Delay(100);

            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                // An empty id is reported as ServiceStatus.Error through the normal failure path,
                // which also runs BackCommand.
                if (string.IsNullOrEmpty(_vacancyId))
                {
                    await FailedToRetrieveUrl(ServiceStatus.Error);
                    return;
                }
                
                // Falls back to an empty dictionary when AnalyticsService is null or returns no
                // tags.
                var utmTags = AnalyticsService?.GetUtmTags() ?? new Dictionary<string, string>();

                // The result arrives through the two callbacks, not through a return value.
                await _vacancyService.GetVacancyApplyUrlAsync(_vacancyId, utmTags, SuccessfullyRetrievedUrl, FailedToRetrieveUrl);
            });

            // Makes callers wait until the wrapped fetch has finished.
            await LoaderTask.Task;
        }

        private Task SuccessfullyRetrievedUrl(VacancyApplyInfo vacancyApplyInfo)
        {
            // The property is set on the main thread; the returned task completes without waiting
            // for that assignment.
            InvokeOnMainThread(() =>
            {
                VacancyApplyInfo = vacancyApplyInfo;
            });
            
            return Task.CompletedTask;
        }
        
        private async Task FailedToRetrieveUrl(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                // The status is handled together with the name of the service method that failed,
                // and BackCommand runs afterwards.
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IVacancyService.GetVacancyApplyUrlAsync));
                BackCommand?.ExecuteAsync();
            });
        }
    }
}
