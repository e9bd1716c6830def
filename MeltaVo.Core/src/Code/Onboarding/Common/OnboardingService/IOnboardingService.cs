/*
 * Declares the service contract for onboarding: overall status and process choice,
 * identity-document capture and checks, and the administration, details and signing steps. The
 * first five members hand back their value in the returned Task. Every other member returns a
 * plain Task and delivers its outcome only through a success callback, or through a failure
 * callback that receives a ServiceStatus. Result types vary per operation, from enums and lists to
 * raw bytes, and several update methods report field validation lists on the success path. The
 * interface also extends IPullSyncable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Onboarding.Common.OnboardingService
{
    public interface IOnboardingService : IPullSyncable
    {
        Task<InternalMessage> GetHomeCardAsync();
        /// <summary>
        /// Both analytics arguments are optional and default to null; the result is a command the
        /// caller can execute.
        /// </summary>
        Task<IMvxAsyncCommand> GetOnboardingRequestAsync(string analyticsEventName = null, Dictionary<string, object> analyticsParameters = null);
        Task<OnboardingNavigationType> GetNavigationTypeFromCache();
        /// <summary>
        /// Unlike GetOnboardingRequestAsync, the analytics arguments have no defaults here and must
        /// be passed explicitly.
        /// </summary>
        Task<IMvxAsyncCommand> GetNavigateActionAsync(InboxMessageType inboxMessageType, string analyticsEventName, Dictionary<string, object> analyticsParameters);
        Task<bool> HasActiveOnboardingProcessAsync();

        Task GetOnboardingInfoAsync(
            Func<OnboardingProcessInfo, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);
        Task SelectOnboardingProcess(
            OnboardingProcessType onboardingProcessType,
            Func<SelectProcessTypeResult, Task> onSuccessAsync, 
            Func<ServiceStatus, Task> onFailureAsync);

        // Identification
        Task GetIdentificationDocumentTypesAsync(
            Func<List<IdentificationDocumentType>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Returns one IdentificationFileRequirement for the selfie, holding width, height and
        /// content types.
        /// </summary>
        Task GetSelfieRequirementsAsync(
            Func<IdentificationFileRequirement, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task SelectIdentificationDocumentType(
            IdentificationDocumentType identificationDocumentType, 
            Func<SelectIdentityDocumentTypeResultData, Task> onSuccessAsync, 
            Func<ServiceStatus, Task> onFailureAsync);

        Task SubmitIdentificationStepAsync(
            IdentificationSubmitType identificationSubmitType,
            Func<IdentificationSubmitResultData, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task RestartIdentificationAsync(
            Func<IdentificationRestartResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// The only member with a cancellation token, which defaults to none; both callbacks take
        /// an extra string after their first argument, unlike every other operation.
        /// </summary>
        Task UploadIdentificationFileAsync(
            IdentificationFileType identificationFileType,
            string temporaryUploadingId,
            System.IO.Stream fileInputStream,
            string fileName,
            string contentType,
            Func<UploadIdentificationFileResult, string, Task> onSuccessAsync,
            Func<ServiceStatus, string, Task> onFailureAsync,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// File contents come back as a raw byte array, one file type per call.
        /// </summary>
        Task GetIdentificationFileDataAsync(
            IdentificationFileType identificationFileType,
            Func<byte[], Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        // Administration

        Task SubmitAdminStepAsync(
            AdminSubmitType adminSubmitType,
            Func<AdminSubmitResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Returns the preview as raw bytes through the success callback; the byte format is not
        /// fixed by this contract.
        /// </summary>
        Task GetLbvPreviewAsync(
            Func<byte[], Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Same byte-array delivery as GetLbvPreviewAsync.
        /// </summary>
        Task GetVudPreviewAsync(
            Func<byte[], Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Success carries no data; only completion is reported.
        /// </summary>
        Task UpdateLbvData(LbvData lbvData,
            Func<Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetVudChaptersAsync(
            Func<List<VudChapter>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);
        
        Task GetSignUrlAsync(
            Func<string, Task> onSuccessAsync, 
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetBanksAsync(
            Func<List<BankInfo>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Takes a whole BankInfo, the same type GetBanksAsync lists, as the choice; success
        /// carries no data.
        /// </summary>
        Task SelectBankAsync(BankInfo bankInfo,
            Func<Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetConsultantContactAsync(
            Func<ConsultantContact, Task> onSuccessAsync, 
            Func<ServiceStatus, Task> onFailureAsync);

        // Administrtion details

        Task GetAdminAddressAsync(
            Func<AdminAddressResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAdminBankAsync(
            Func<AdminBank, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAdminSroiAsync(
            Func<AdminSroi, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAdminContactAsync(
            Func<AdminContact, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetAdminProfileAsync(
            Func<GetAdminProfileResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Field validation arrives as a list on the success path, separate from the ServiceStatus
        /// failure path; UpdateAdminBank, UpdateAdminContact and UpdateAdminProfile follow the same
        /// shape.
        /// </summary>
        Task UpdateAdminAddress(AdminAddress address,
            Func<List<AdminAddressValidation>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task UpdateAdminBank(AdminBank bank,
            Func<List<AdminBankValidation>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Unlike the other admin updates, success returns no validation list.
        /// </summary>
        Task UpdateAdminSroi(AdminSroi sroi,
            Func<Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task UpdateAdminContact(AdminContact contact,
            Func<List<AdminContactValidation>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Takes AdminUpdateProfile, a different type from the GetAdminProfileResult that
        /// GetAdminProfileAsync returns.
        /// </summary>
        Task UpdateAdminProfile(AdminUpdateProfile profile,
            Func<List<AdminProfileValidation>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetSupportedIdentityDocumentCountriesAsync(
            Func<List<AdminCountry>, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Takes one AdminCountry, the same type listed by
        /// GetSupportedIdentityDocumentCountriesAsync.
        /// </summary>
        Task SelectIdentityDocumentCountryAsync(
            AdminCountry country,
            Func<SelectIdentityDocumentResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Outcome arrives as AdminFlowSignSelectResult, which includes BanksNotAvailable and
        /// SignMethodNotAllowed besides Success and Error.
        /// </summary>
        Task SelectSignMethodAsync(
            SignMethodType signMethod,
            Func<AdminFlowSignSelectResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        Task GetOtpDataAsync(
            Func<OtpData, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Takes the number as a bare string, whereas GetOtpDataAsync returns it wrapped in
        /// OtpData.
        /// </summary>
        Task SetOtpDataAsync(
            string phonenumber,
            Func<AdminFlowSignSetOtpResult, Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);

        /// <summary>
        /// Takes no input and returns no data on success.
        /// </summary>
        Task SetNoSigningBankAsync(
            Func<Task> onSuccessAsync,
            Func<ServiceStatus, Task> onFailureAsync);
    }
}
