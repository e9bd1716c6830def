/*
 * Wraps the server's onboarding REST endpoints for the app: fetching process status,
 * identification documents and uploads, preboarding banks and contacts, admin-flow personal data,
 * document previews and signing. Each public operation builds a request, calls IMobileApiService
 * and routes the result to an onSuccessAsync or onFailureAsync callback. Failures carry the
 * ServiceStatus, and successes pass data converted by OnboardingMapper. Language-dependent calls
 * take their language from GetLanguageTypeAsync. The onboarding status call also stores a
 * navigation type in user settings. Sync, GetHomeCardAsync and the navigation helpers later read
 * that cached value to pick the screen a command opens and the texts a home card shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using RestSharp;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Onboarding;
using MeltaVo.Core.Services.Rest.Responses.Onboarding;
using MeltaVo.Core.Utils;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.Code.Onboarding.Common.OnboardingService
{
    /// <summary>
    /// Most IOnboardingService members are implemented explicitly, so they are reachable only
    /// through the interface. GetOnboardingInfoAsync, GetNavigationTypeFromCache,
    /// HasActiveOnboardingProcessAsync and the IPullSyncable Sync stay public and are also called
    /// internally.
    /// </summary>
    public class OnboardingService : IOnboardingService, IPullSyncable
    {
        /// <summary>
        /// Prefix of every home-card MessageId; CreateInternalMessage appends "20.0" to give
        /// "internal20.0".
        /// </summary>
        private const string baseMessageId = "internal";

        /// <summary>
        /// Form field name under which UploadIdentificationFileAsync attaches the file bytes to the
        /// multipart request.
        /// </summary>
        private const string _parameterNameFile = "file";

        /// <summary>
        /// Relative resource paths handed to IMobileApiService. Paths ending in "language=" are
        /// used as prefixes, and the caller appends a language description.
        /// </summary>
        private const string _urlHasActiveOnboardingProcess = "onboarding/hasActiveOnboardingProcess";
        /// <summary>
        /// GetOnboardingInfoAsync appends the description of the mapped AdminLanguageType to this
        /// prefix to form the full query string.
        /// </summary>
        private const string _urlOnboardingStatus = "onboarding/onboardingProcessInfo?language=";

        private const string _urlIdentityDocumentTypes = "onboarding/identification/identityDocumentTypes";
        private const string _urlSelfieRequirements = "onboarding/identification/selfieRequirements";

        private const string _urlGetSignUrl = "onboarding/admin/sign";
        private const string _urlGetVudChapters = "onboarding/admin/vud/chapters?language=";
        private const string _urlGetBanks = "onboarding/preboarding/banks";
        private const string _urlGetContact = "onboarding/preboarding/contact";

        private const string _urlSelectProcessType = "onboarding/processSelection";
        private const string _urlSelectIdentityDocumentType = "onboarding/identification/selectIdentityDocumentType";

        private const string _urlIdentificationSubmit = "onboarding/identification/submit";
        private const string _urlIdentificationRestart = "onboarding/identification/restart";

        private const string _urlUpdateLbv = "onboarding/admin/lbv";

        private const string _urlPreviewLbv = "onboarding/admin/lbv/preview";
        private const string _urlPreviewVud = "onboarding/admin/vud/preview";

        private const string _urlAdminSubmit = "onboarding/admin/submit";

        private const string _urlSelectSignMethod = "onboarding/admin/sign/select";

        private const string _urlGetOtpData = "onboarding/admin/sign/otp/get";
        private const string _urlSetOtpData = "onboarding/admin/sign/otp/update";

        private const string _urlSelectBank = "onboarding/preboarding/bank/select";

        private const string _urlGetAdminAddress = "onboarding/admin/personalinformation/address/get";
        private const string _urlGetAdminBank = "onboarding/admin/personalinformation/bank/get";
        private const string _urlGetAdminContact = "onboarding/admin/personalinformation/contact/get";
        private const string _urlGetAdminProfile = "onboarding/admin/personalinformation/profile/get";
        private const string _urlGetAdminSroi = "onboarding/admin/personalinformation/sroi/get";

        private const string _urlUpdateAdminAddress = "onboarding/admin/personalinformation/address/update";
        private const string _urlUpdateAdminBank = "onboarding/admin/personalinformation/bank/update";
        private const string _urlUpdateAdminContact = "onboarding/admin/personalinformation/contact/update";
        private const string _urlUpdateAdminProfile = "onboarding/admin/personalinformation/profile/update";
        private const string _urlUpdateAdminSroi = "onboarding/admin/personalinformation/sroi/update";

        private const string _urlGetSupportedIdentityDocumentCountries = "onboarding/identitydocument/search";

        private const string _urlSelectIdentityDocumentCountry = "onboarding/identitydocument/select";

        /// <summary>
        /// Maps each identification file kind to one resource path. The same path serves both the
        /// GET that downloads stored file data and the POST that uploads a new file. Indexing with
        /// an enum value not listed here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<IdentificationFileType, string> _urlIdentificationFileTypeMapping = new Dictionary<IdentificationFileType, string>()
        {
            { IdentificationFileType.Back, "onboarding/identification/back" },
            { IdentificationFileType.Front, "onboarding/identification/front" },
            { IdentificationFileType.Selfie, "onboarding/identification/selfie" },
        };

        /// <summary>
        /// Every network call in the class goes through this service, which returns a result
        /// carrying a ServiceStatus and typed Data.
        /// </summary>
        private readonly IMobileApiService _mobileApiService;
        /// <summary>
        /// Holds the cached OnboardingNavigationType and the has-active-onboarding flag between
        /// calls and app sessions.
        /// </summary>
        private readonly IUserSettingService _userSettingService;
        private readonly IEnvironmentService _environmentService;
        /// <summary>
        /// Resolves the localized texts for the home card title, body and button.
        /// </summary>
        private readonly ITextService _textService;

        /// <summary>
        /// Supplies the app language that GetLanguageTypeAsync converts into the value sent to the
        /// server.
        /// </summary>
        private readonly ILanguageService _languageService;

        public OnboardingService(IMobileApiService mobileApiService,
            IUserSettingService userSettingService,
            IEnvironmentService environmentService,
            ITextService textService,
            ILanguageService languageService)
        {
            _mobileApiService = mobileApiService;
            _userSettingService = userSettingService;
            _environmentService = environmentService;
            _textService = textService;
            _languageService = languageService;
        }

        /// <summary>
        /// Loads the selectable identity document types. Like most methods here, it invokes the
        /// callbacks without a null check, so callers must pass both.
        /// </summary>
        async Task IOnboardingService.GetIdentificationDocumentTypesAsync(Func<List<IdentificationDocumentType>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<IdentityDocumentTypesResponse>(_urlIdentityDocumentTypes);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateIdentifityDocumentTypes(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Resolves the file kind to its path through the mapping dictionary and delegates to the
        /// private overload.
        /// </summary>
        async Task IOnboardingService.GetIdentificationFileDataAsync(IdentificationFileType identificationFileType, Func<byte[], Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            await GetIdentificationFileDataAsync(_urlIdentificationFileTypeMapping[identificationFileType], onSuccessAsync, onFailureAsync);
        }

        /// <summary>
        /// Downloads the stored bytes of one identification file. The raw data array of the
        /// response is passed on without conversion.
        /// </summary>
        private async Task GetIdentificationFileDataAsync(string getIdentificationFileUrl, Func<byte[], Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<GetIdentificationFileResponse>(getIdentificationFileUrl);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.data);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Fetches the process status, converts it and refreshes the cached navigation type before
        /// notifying the caller. Both callbacks may be null, which lets Sync and GetHomeCardAsync
        /// call this just to refresh the cache.
        /// </summary>
        public async Task GetOnboardingInfoAsync(Func<OnboardingProcessInfo, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await GetOnboardingInfoAsync();
            if (result.Status == ServiceStatus.Success)
            {
                var processInfo = OnboardingMapper.CreateOnboardingProcessInfo(result.Data);
                // The cache is written before onSuccessAsync runs, so a callback that reads
                // GetNavigationTypeFromCache already sees the new value. On failure the cache
                // keeps its previous value.
                await UpdateNavigationTypeCache(processInfo);

                if (onSuccessAsync != null)
                {
                    await onSuccessAsync(processInfo);
                }
            }
            else
            {
                if (onFailureAsync != null)
                {
                    await onFailureAsync(result.Status);
                }
            }
        }

        /// <summary>
        /// Raw status request without mapping or caching. SubmitAdminStepAsync uses it directly, so
        /// that check does not change the cached navigation type.
        /// </summary>
        public async Task<DataServiceResult<OnboardingStatusResponse>> GetOnboardingInfoAsync()
        {
            // Converts the app language to the server's language enum and takes its description
            // string for the query parameter.
            var languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue();
            var getUrl = _urlOnboardingStatus + languageType.ToString();

            return await _mobileApiService.ExecuteGetAsync<OnboardingStatusResponse>(getUrl);
        }

        /// <summary>
        /// Stores the navigation type as its description string, because user settings hold
        /// strings. GetNavigationTypeFromCache parses it back.
        /// </summary>
        private async Task UpdateNavigationTypeCache(OnboardingProcessInfo processInfo)
        {
            await _userSettingService.SetAsync(UserSettings.OnboardingNavigationType, OnboardingMapper.GetOnboardingNavigationType(processInfo).GetDescriptionFromEnumValue());
        }

        /// <summary>
        /// Reads the cached navigation type written by UpdateNavigationTypeCache and parses it back
        /// into OnboardingNavigationType.
        /// </summary>
        public async Task<OnboardingNavigationType> GetNavigationTypeFromCache()
        {
            var navigationTypeString = await _userSettingService.GetAsync(UserSettings.OnboardingNavigationType);
            // NoProcess is passed as the fallback value for a missing or unrecognized stored
            // string. No case in CreateNavigateAction handles NoProcess, so callers then get no
            // navigation command.
            var navigationType = navigationTypeString.ToEnumFromDescription<OnboardingNavigationType>(OnboardingNavigationType.NoProcess);

            return navigationType;
        }

        /// <summary>
        /// Loads the requirements a selfie must meet, mapped to an IdentificationFileRequirement.
        /// </summary>
        async Task IOnboardingService.GetSelfieRequirementsAsync(Func<IdentificationFileRequirement, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<SelfieRequirementsResponse>(_urlSelfieRequirements);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateIdentificationFileRequirement(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Answers from the locally stored setting only and makes no network call. The value is as
        /// fresh as the last successful Sync.
        /// </summary>
        public async Task<bool> HasActiveOnboardingProcessAsync()
        {
            return await _userSettingService.GetSettingForHasActiveOnboarding();
        }

        /// <summary>
        /// Background pull sync. The return value tells the sync scheduler whether the work is done
        /// (true) or should be retried (false). Each early exit returns true, so skipped conditions
        /// are not retried.
        /// </summary>
        public async Task<bool> Sync()
        {
            // Nothing to sync when digital onboarding is switched off for this environment.
            if (!_environmentService.DigitalOnboardingEnabled)
                return true;

            // Without a fully registered user there is no onboarding to query, so the sync counts
            // as done.
            if (!DependencyUtils.Resolve<IUserService>().HasFullyRegisteredUser())
                return true;

            // Syncing is limited to when the app is in the foreground. A background run reports
            // success so it is not queued for retry.
            if (!DependencyUtils.Resolve<ICustomNavigationService>().IsAppInForeground)
                return true;

            var synced = true;

            // First asks the server whether any onboarding process is active. The full status is
            // fetched only when the answer is yes.
            var result = await _mobileApiService.ExecuteGetAsync<HasActiveOnboardingProcessResponse>(_urlHasActiveOnboardingProcess);
            if (result.Status == ServiceStatus.Success)
            {
                // Persists the server's boolean as a string. The next line reads the flag back
                // through GetSettingForHasActiveOnboarding instead of using the response value
                // directly.
                await _userSettingService.SetAsync(UserSettings.HasActiveOnboardingSyncingFlag, result.Data.hasActiveOnboardingProcess.ToString());

                var hasActiveOnboardingProcess = await _userSettingService.GetSettingForHasActiveOnboarding();
                if (hasActiveOnboardingProcess)
                {
                    // Null callbacks: the call is made only for its side effect of refreshing the
                    // cached navigation type. A failure here does not change the returned sync
                    // result.
                    await GetOnboardingInfoAsync(null, null);
                }
            }
            else if (result.Status == ServiceStatus.InvalidToken)
            {
                // An invalid token stops the background service. The ?. skips the call when no
                // such service can be resolved.
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();

                // does not have to be synced again
                synced = true;
            }
            else
            {
                // retry
                synced = false;
            }

            // Only a failure other than InvalidToken on the first request yields false and a
            // retry.
            return synced;
        }

        /// <summary>
        /// Sends the chosen document type as its enum description and maps the server's reply into
        /// SelectIdentityDocumentTypeResultData.
        /// </summary>
        async Task IOnboardingService.SelectIdentificationDocumentType(IdentificationDocumentType identificationDocumentType, Func<SelectIdentityDocumentTypeResultData, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new SelectIdentityDocumentTypeRequest()
            {
                identityDocumentType = identificationDocumentType.GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<SelectIdentityDocumentTypeResponse>(_urlSelectIdentityDocumentType, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateSelectIdentityDocumentTypeResultData(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts the chosen process type. Unlike most methods here, both callbacks are
        /// null-checked, so a caller may ignore either outcome.
        /// </summary>
        async Task IOnboardingService.SelectOnboardingProcess(OnboardingProcessType onboardingProcessType, Func<SelectProcessTypeResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new SelectProcessTypeRequest()
            {
                processType = onboardingProcessType.GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<SelectProcessTypeResponse>(_urlSelectProcessType, request);
            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccessAsync != null)
                {
                    await onSuccessAsync(OnboardingMapper.CreateSelectProcessTypeResult(result.Data));
                }
            }
            else
            {
                if (onFailureAsync != null)
                {
                    await onFailureAsync(result.Status);
                }
            }
        }

        /// <summary>
        /// Submits an identification flow step, named by its enum description.
        /// </summary>
        async Task IOnboardingService.SubmitIdentificationStepAsync(IdentificationSubmitType identificationSubmitType, Func<IdentificationSubmitResultData, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // Waits half a second before building the request, so every submit takes at least that
            // long.
            await Task.Delay(500);
            // socialSecurityNumberEditable is always sent as true, whatever the step.
            var request = new IdentificationSubmitRequest()
            {
                onlineFlowStep = identificationSubmitType.GetDescriptionFromEnumValue(),
                socialSecurityNumberEditable = true
            };
            var result = await _mobileApiService.ExecutePostAsync<IdentificationSubmitResponse>(_urlIdentificationSubmit, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateIdentificationSubmitResultData(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts an empty restart request and maps the reply into IdentificationRestartResult.
        /// </summary>
        async Task IOnboardingService.RestartIdentificationAsync(Func<IdentificationRestartResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new IdentificationRestartRequest();
            var result = await _mobileApiService.ExecutePostAsync<IdentificationRestartResponse>(_urlIdentificationRestart, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateIdentificationRestartResult(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Resolves the upload path from the file kind. An unmapped kind throws before any network
        /// call is made.
        /// </summary>
        async Task IOnboardingService.UploadIdentificationFileAsync(IdentificationFileType identificationFileType, string temporaryUploadingId, Stream fileInputStream, string fileName, string contentType, Func<UploadIdentificationFileResult, string, Task> onSuccessAsync, Func<ServiceStatus, string, Task> onFailureAsync, System.Threading.CancellationToken cancellationToken)
        {
            await UploadIdentificationFileAsync(_urlIdentificationFileTypeMapping[identificationFileType], temporaryUploadingId, fileInputStream, fileName, contentType, onSuccessAsync, onFailureAsync, cancellationToken);
        }

        /// <summary>
        /// Uploads one identification file as multipart form data. temporaryUploadingId is not sent
        /// to the server; it is only handed back to whichever callback runs, so the caller can
        /// match the outcome to a pending upload.
        /// </summary>
        private async Task UploadIdentificationFileAsync(string urlUploadIdentificationFile, string temporaryUploadingId, Stream fileInputStream, string fileName, string contentType, Func<UploadIdentificationFileResult, string, Task> onSuccessAsync, Func<ServiceStatus, string, Task> onFailureAsync, System.Threading.CancellationToken cancellationToken)
        {
            var restRequest = new RestRequest()
            {
                Resource = urlUploadIdentificationFile,
                Method = Method.Post
            };
            // The whole stream is turned into a byte array with ToByteArray and attached under the
            // "file" field with the given name and content type.
            restRequest.AddFile(_parameterNameFile, fileInputStream.ToByteArray(), fileName, contentType);

            // Uses the generic Execute with the caller's cancellation token, because the prebuilt
            // RestRequest carries the file.
            var result = await _mobileApiService.ExecuteAsync<UploadIdentificationFileResponse>(restRequest, cancellationToken);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateUploadIdentificationFileResult(result.Data), temporaryUploadingId);
            }
            else if (result.Status == ServiceStatus.RequestEntityTooLarge)
            {
                // A too-large file goes to onSuccessAsync with FileTooLarge rather than to
                // onFailureAsync. Callers must handle it as a normal upload result, not as a
                // service error.
                await onSuccessAsync(UploadIdentificationFileResult.FileTooLarge, temporaryUploadingId);
            }
            else
            {
                // Every other non-success status, including cancellation if the API service
                // reports it as a status, reaches onFailureAsync with the upload id.
                await onFailureAsync(result.Status, temporaryUploadingId);
            }
        }

        /// <summary>
        /// Submits an admin flow step together with the current language.
        /// </summary>
        async Task IOnboardingService.SubmitAdminStepAsync(AdminSubmitType adminSubmitType, Func<AdminSubmitResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // A Sign submit first checks the live process status. When the status loads and shows
            // no active sign step, the caller gets Success without posting a submit.
            if (adminSubmitType == AdminSubmitType.Sign)
            {
                var onboardingInfoResult = await GetOnboardingInfoAsync();
                if (onboardingInfoResult.Status == ServiceStatus.Success)
                {
                    var processInfo = OnboardingMapper.CreateOnboardingProcessInfo(onboardingInfoResult.Data);
                    // When the status request itself fails, this check is skipped and execution
                    // falls through to the regular submit below.
                    if (!OnboardingMapper.HasActiveSignStep(processInfo))
                    {
                        await onSuccessAsync(AdminSubmitResult.Success);
                        return;
                    }
                }
            }

            // Every step, including Sign when a sign step is active, posts its enum description
            // plus the language description to the admin submit endpoint.
            var request = new AdminFlowSubmitRequest()
            {
                adminFlowStep = adminSubmitType.GetDescriptionFromEnumValue(),
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<AdminFlowSubmitResponse>(_urlAdminSubmit, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateAdminSubmitResult(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Requests the preview document for the LBV step in the current language and returns the
        /// raw bytes of the response.
        /// </summary>
        async Task IOnboardingService.GetLbvPreviewAsync(Func<byte[], Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new LbvPreviewRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<LbvPreviewResponse>(_urlPreviewLbv, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.data);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Same pattern as the LBV preview, for the VUD document.
        /// </summary>
        async Task IOnboardingService.GetVudPreviewAsync(Func<byte[], Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new VudPreviewRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<VudPreviewResponse>(_urlPreviewVud, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.data);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts the tax reduction flag and start date unchanged from lbvData. Success carries no
        /// data.
        /// </summary>
        async Task IOnboardingService.UpdateLbvData(LbvData lbvData, Func<Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new LbvUpdateRequest()
            {
                taxReduction = lbvData.taxReduction,
                taxReductionStartDate = lbvData.taxReductionStartDate
            };
            var result = await _mobileApiService.ExecutePostAsync<LbvUpdateResponse>(_urlUpdateLbv, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync();
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the VUD chapters in the current language, which is passed as a query parameter
        /// rather than in a request body.
        /// </summary>
        async Task IOnboardingService.GetVudChaptersAsync(Func<List<VudChapter>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue();
            // The language description is appended directly after "language=" in the chapter path
            // prefix.
            var getUrl = _urlGetVudChapters + languageType.ToString();

            var result = await _mobileApiService.ExecuteGetAsync<VudChaptersResponse>(getUrl);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateVudChapters(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Returns the signing URL from the response as a plain string, with no mapping.
        /// </summary>
        async Task IOnboardingService.GetSignUrlAsync(Func<string, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<AdminFlowSignResponse>(_urlGetSignUrl);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(result.Data.url);
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Lists the countries whose identity documents are supported. Language-dependent data is
        /// sent in a POST body, not in the query.
        /// </summary>
        async Task IOnboardingService.GetSupportedIdentityDocumentCountriesAsync(Func<List<AdminCountry>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new SupportedIdentityDocumentsRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<SupportedIdentityDocumentsResponse>(_urlGetSupportedIdentityDocumentCountries, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateCountries(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts the selected country's code. The nested selectIdentityDocumentResult of the reply
        /// is mapped for the caller.
        /// </summary>
        async Task IOnboardingService.SelectIdentityDocumentCountryAsync(AdminCountry country, Func<SelectIdentityDocumentResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // A null country sends a null countryCode instead of throwing.
            var request = new SelectIdentityDocumentRequest()
            {
                countryCode = country?.Code
            };
            var result = await _mobileApiService.ExecutePostAsync<SelectIdentityDocumentResponse>(_urlSelectIdentityDocumentCountry, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateSelectIdentityDocumentResult(result.Data.selectIdentityDocumentResult));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts the chosen signing method as its enum description and maps the nested result.
        /// </summary>
        async Task IOnboardingService.SelectSignMethodAsync(SignMethodType signMethod, Func<AdminFlowSignSelectResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowSignSelectRequest()
            {
                signMethod = signMethod.GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<AdminFlowSignSelectResponse>(_urlSelectSignMethod, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateAdminFlowSignSelectResult(result.Data.result));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the banks offered in preboarding and maps them to BankInfo objects.
        /// </summary>
        async Task IOnboardingService.GetBanksAsync(Func<List<BankInfo>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<PreboardingBanksResponse>(_urlGetBanks);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateBanks(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Selects a bank in preboarding. It shares its endpoint with SetNoSigningBankAsync, which
        /// differs only in the noSigningBank flag.
        /// </summary>
        async Task IOnboardingService.SelectBankAsync(BankInfo bankInfo, Func<Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            // A null bankInfo sends a null bankCode while still marking that a signing bank was
            // chosen.
            var request = new PreboardingSelectBankRequest()
            {
                bankCode = bankInfo?.Code,
                noSigningBank = false
            };
            var result = await _mobileApiService.ExecutePostAsync<PreboardingSelectBankResponse>(_urlSelectBank, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync();
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Tells the server there is no signing bank. The request has noSigningBank true and
        /// bankCode left at its default.
        /// </summary>
        async Task IOnboardingService.SetNoSigningBankAsync(Func<Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new PreboardingSelectBankRequest()
            {
                noSigningBank = true
            };
            var result = await _mobileApiService.ExecutePostAsync<PreboardingSelectBankResponse>(_urlSelectBank, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync();
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Fetches the consultant's contact details for preboarding.
        /// </summary>
        async Task IOnboardingService.GetConsultantContactAsync(Func<ConsultantContact, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var result = await _mobileApiService.ExecuteGetAsync<PreboardingContactResponse>(_urlGetContact);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateContact(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// The personal-information getters below all post the same language-only request body to
        /// their own endpoint and map the typed reply.
        /// </summary>
        async Task IOnboardingService.GetAdminAddressAsync(Func<AdminAddressResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowPersonalInformationRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowAddressResponse>(_urlGetAdminAddress, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateAddressResult(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the stored bank details of the admin flow, with texts in the current language.
        /// </summary>
        async Task IOnboardingService.GetAdminBankAsync(Func<AdminBank, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowPersonalInformationRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowBankResponse>(_urlGetAdminBank, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateBank(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the SROI section of the admin personal information, using the same request shape
        /// as the other getters.
        /// </summary>
        async Task IOnboardingService.GetAdminSroiAsync(Func<AdminSroi, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowPersonalInformationRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowSroiResponse>(_urlGetAdminSroi, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateSroi(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the contact section. The mapper call shares its name with the preboarding contact
        /// mapping but receives a different response type.
        /// </summary>
        async Task IOnboardingService.GetAdminContactAsync(Func<AdminContact, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowPersonalInformationRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowContactResponse>(_urlGetAdminContact, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateContact(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Posts an empty request and maps the reply into the OTP data used for signing.
        /// </summary>
        async Task IOnboardingService.GetOtpDataAsync(Func<OtpData, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowSignGetOtpRequest();
            var result = await _mobileApiService.ExecutePostAsync<AdminFlowSignGetOtpResponse>(_urlGetOtpData, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateOtpData(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Sends the phone number unchanged and maps the nested result of the OTP update.
        /// </summary>
        async Task IOnboardingService.SetOtpDataAsync(string phonenumber, Func<AdminFlowSignSetOtpResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowSignSetOtpRequest()
            {
                phoneNumber = phonenumber
            };
            var result = await _mobileApiService.ExecutePostAsync<AdminFlowSignSetOtpResponse>(_urlSetOtpData, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateAdminFlowSignSetOtpResult(result.Data.result));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Loads the admin profile, language-dependent like the other personal-information getters.
        /// </summary>
        async Task IOnboardingService.GetAdminProfileAsync(Func<GetAdminProfileResult, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowPersonalInformationRequest()
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };
            var result = await _mobileApiService.ExecutePostAsync<AdminFlowProfileResponse>(_urlGetAdminProfile, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateProfileResult(result.Data));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Update methods convert the model to the request shape through OnboardingMapper. A
        /// successful call can still return validation results, which reach onSuccessAsync as a
        /// list and not as a failure.
        /// </summary>
        async Task IOnboardingService.UpdateAdminAddress(AdminAddress address, Func<List<AdminAddressValidation>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowUpdateAddressRequest()
            {
                address = OnboardingMapper.CreateAddressJson(address)
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowUpdateAddressResponse>(_urlUpdateAdminAddress, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateAddressValidateResults(result.Data.validationResults));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Same update-and-validate pattern for bank details.
        /// </summary>
        async Task IOnboardingService.UpdateAdminBank(AdminBank bank, Func<List<AdminBankValidation>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowUpdateBankRequest()
            {
                bank = OnboardingMapper.CreateBankJson(bank)
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowUpdateBankResponse>(_urlUpdateAdminBank, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateBankValidateResults(result.Data.validationResults));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Unlike the other updates, the SROI update hands no validation results to the caller;
        /// success carries no data.
        /// </summary>
        async Task IOnboardingService.UpdateAdminSroi(AdminSroi sroi, Func<Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowUpdateSroiRequest()
            {
                sroi = OnboardingMapper.CreateSroiJson(sroi)
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowUpdateSroiResponse>(_urlUpdateAdminSroi, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync();
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Same update-and-validate pattern for contact details.
        /// </summary>
        async Task IOnboardingService.UpdateAdminContact(AdminContact contact, Func<List<AdminContactValidation>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowUpdateContactRequest()
            {
                contact = OnboardingMapper.CreateContactJson(contact)
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowUpdateContactResponse>(_urlUpdateAdminContact, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateContactValidateResults(result.Data.validationResults));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Same pattern for the profile. The input type is AdminUpdateProfile rather than the type
        /// returned by GetAdminProfileAsync.
        /// </summary>
        async Task IOnboardingService.UpdateAdminProfile(AdminUpdateProfile profile, Func<List<AdminProfileValidation>, Task> onSuccessAsync, Func<ServiceStatus, Task> onFailureAsync)
        {
            var request = new AdminFlowUpdateProfileRequest()
            {
                profile = OnboardingMapper.CreateUpdateProfileJson(profile)
            };

            var result = await _mobileApiService.ExecutePostAsync<AdminFlowUpdateProfileResponse>(_urlUpdateAdminProfile, request);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccessAsync(OnboardingMapper.CreateProfileValidateResults(result.Data.validationResults));
            }
            else
            {
                await onFailureAsync(result.Status);
            }
        }

        /// <summary>
        /// Builds the navigation command for an inbox message. It returns null unless the locally
        /// flagged process is active, the message type is one of the eleven onboarding types below,
        /// and the cached navigation type has a target screen.
        /// </summary>
        async Task<IMvxAsyncCommand> IOnboardingService.GetNavigateActionAsync(InboxMessageType inboxMessageType, string analyticsEventName, Dictionary<string, object> analyticsParameters)
        {
            var hasActiveOnboardingProcess = await HasActiveOnboardingProcessAsync();
            if (!hasActiveOnboardingProcess)
            {
                return null;
            }

            // Uses the cached type only, with no refresh, so the target screen reflects the last
            // status fetch.
            var navigationType = await GetNavigationTypeFromCache();
            var onboardingInboxMessageTypes = new[]
            {
                InboxMessageType.OnboardingStart,
                InboxMessageType.OnboardingReminder,
                InboxMessageType.OnboardingInvalidID,
                InboxMessageType.OnboardingValidID,
                InboxMessageType.OnboardingSigningExpired,
                InboxMessageType.OnboardingFinalizeDelay,
                InboxMessageType.OnboardingMatchingInvalid,
                InboxMessageType.OnboardingFinished,
                InboxMessageType.OnboardingExpired,
                InboxMessageType.OnboardingRevoked,
                InboxMessageType.OnboardingFailed
            };

            // Any message type outside the list means the message is not about onboarding, so no
            // command is produced.
            if (onboardingInboxMessageTypes.All(t => t != inboxMessageType))
            {
                return null;
            }

            return CreateNavigateAction(navigationType, analyticsEventName, analyticsParameters);
        }

        /// <summary>
        /// Chooses the screen from the navigation type. NotStarted and Preboarding open the
        /// preboarding introduction, and the three online-flow types open the online overview.
        /// </summary>
        private IMvxAsyncCommand CreateNavigateAction(OnboardingNavigationType navigationType, string analyticsEventName, Dictionary<string, object> analyticsParameters)
        {
            switch (navigationType)
            {
                case OnboardingNavigationType.NotStarted:
                case OnboardingNavigationType.Preboarding:
                {
                    return NavigationCommandUtils.CreateNavigationCommand<PreboardingIntroductionViewModel>(analyticsEventName, analyticsParameters);
                }
                case OnboardingNavigationType.IdentificationFlow:
                case OnboardingNavigationType.AdminFlow:
                case OnboardingNavigationType.Signing:
                {
                    return NavigationCommandUtils.CreateNavigationCommand<OnlineOnboardingOverviewViewModel>(analyticsEventName, analyticsParameters);
                }
                // NoProcess and any other value fall through, so the method returns null.
                default:
                {
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the home card for an active onboarding process. It returns null when the local
        /// flag says no process is active or when the freshly cached navigation type has no target
        /// screen.
        /// </summary>
        async Task<InternalMessage> IOnboardingService.GetHomeCardAsync()
        {
            var hasActiveOnboardingProcess = await HasActiveOnboardingProcessAsync();
            if (!hasActiveOnboardingProcess)
            {
                return null;
            }

            // Refreshes the cached navigation type from the server first. If that request fails,
            // the previously cached value is used.
            await GetOnboardingInfoAsync(null, null);

            var navigationType = await GetNavigationTypeFromCache();
            // The card has no analytics event. A null command also covers NoProcess, so the switch
            // below is reached only for the five types it lists, and each of them assigns a
            // message.
            var navigateAction = CreateNavigateAction(navigationType, null, null);
            if (navigateAction == null)
            {
                return null;
            }

            // The initial empty message is replaced in every case the switch can reach.
            var internalMessage = new InternalMessage();
            switch (navigationType)
            {
                case OnboardingNavigationType.NotStarted:
                case OnboardingNavigationType.Preboarding:
                {
                    internalMessage = CreateInternalMessage(navigationType, InternalMessageType.OnboardingPreboarding);
                    break;
                }
                case OnboardingNavigationType.IdentificationFlow:
                {
                    internalMessage = CreateInternalMessage(navigationType, InternalMessageType.OnboardingIdentificationFlow);
                    break;
                }
                case OnboardingNavigationType.AdminFlow:
                case OnboardingNavigationType.Signing:
                {
                    internalMessage = CreateInternalMessage(navigationType, InternalMessageType.OnboardingAdminFlow);
                    break;
                }
            }
            // The button text and command are appended to the lists the message was created with,
            // keeping the action at the same index as its text.
            internalMessage.ActionTexts.Add(GetActionText(navigationType));
            internalMessage.ActionCommands.Add(navigateAction);
            return internalMessage;
        }

        /// <summary>
        /// Runs a full Sync and then builds the command from the cache. Sync updates the cache only
        /// when its checks pass and the server reports an active process; otherwise the command
        /// reflects the previous cached value.
        /// </summary>
        async Task<IMvxAsyncCommand> IOnboardingService.GetOnboardingRequestAsync(string analyticsEventName, Dictionary<string, object> analyticsParameters)
        {
            await Sync();

            var navigationType = await GetNavigationTypeFromCache();
            var navigateAction = CreateNavigateAction(navigationType, analyticsEventName, analyticsParameters);

            return navigateAction;
        }

        /// <summary>
        /// Every onboarding home card gets the same fixed MessageId, "internal20.0", and the same
        /// title. Only the message type and the body differ by navigation type.
        /// </summary>
        private InternalMessage CreateInternalMessage(OnboardingNavigationType navigationType, InternalMessageType internalMessageType)
        {
            return new InternalMessage
            {
                MessageType = internalMessageType,
                MessageId = baseMessageId + "20.0",
                Title = _textService.Format(Messages.Messages.onboarding_homecard_title, TextType.Title),
                Body = GetBodyText(navigationType)
            };
        }

        /// <summary>
        /// NotStarted and Signing have their own body texts. Every other navigation type shows the
        /// "started" text.
        /// </summary>
        private string GetBodyText(OnboardingNavigationType navigationType)
        {
            switch (navigationType)
            {
                case OnboardingNavigationType.NotStarted:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_body_notstarted, TextType.Body);
                }
                case OnboardingNavigationType.Signing:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_body_signing, TextType.Body);
                }
                default:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_body_started, TextType.Body);
                }
            }
        }

        /// <summary>
        /// Chooses the button text with the same three-way split as GetBodyText.
        /// </summary>
        private string GetActionText(OnboardingNavigationType navigationType)
        {
            switch (navigationType)
            {
                case OnboardingNavigationType.NotStarted:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_button_notstarted, TextType.Action);
                }
                case OnboardingNavigationType.Signing:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_button_signing, TextType.Action);
                }
                default:
                {
                    return _textService.Format(Messages.Messages.onboarding_homecard_button_started, TextType.Action);
                }
            }
        }

        /// <summary>
        /// Converts the app language to the language enum the server expects. Dutch, English and
        /// Polish map one to one.
        /// </summary>
        private async Task<AdminLanguageType> GetLanguageTypeAsync()
        {
            var language = await _languageService.CurrentLanguageAsync();

            switch (language)
            {
                case LanguageType.Dutch:
                    return AdminLanguageType.Dutch;
                case LanguageType.English:
                    return AdminLanguageType.English;
                case LanguageType.Polish:
                    return AdminLanguageType.Polish;
                // Any other app language is sent as Dutch.
                default:
                    return AdminLanguageType.Dutch;
            }
        }
    }
}
