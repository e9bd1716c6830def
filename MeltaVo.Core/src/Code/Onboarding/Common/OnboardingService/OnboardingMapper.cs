/*
 * Converts onboarding REST response objects into the app's own models and converts some of those
 * models back into request JSON. Most strings become enums through ToEnumFromDescription, with the
 * enum value to use on failure passed in, so wire values the code does not recognise fall back to
 * Unknown, Error, NotStarted, NoAnswer or NotSelected. List mappers hand each element to a
 * single-item mapper, and several of them drop elements whose key enum came out as Unknown or
 * NotSelected. The class holds no state. CreateOnboardingProcessInfo builds a nested process tree,
 * and GetOnboardingNavigationType then reads that tree to choose a screen.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Services.Rest.Responses.Onboarding;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Common.OnboardingService;

/// <summary>
/// Handles conversion between responses from services and classes used internally.
/// </summary>
public static class OnboardingMapper
{
    #region OnboardingError
    /// <summary>
    /// A null list gives an empty list rather than null, so callers can loop over the result
    /// without checking. Each element is passed on as it is, with no null check here, and the
    /// output always has the same count as the input because nothing is filtered out.
    /// </summary>
    public static List<AdminAddressValidation> CreateAddressValidateResults(List<AdminValidationJson> input)
    {
        List<AdminAddressValidation> output = new List<AdminAddressValidation>();
        if (input == null)
        {
            return output;
        }

        foreach (AdminValidationJson result in input)
        {
            output.Add(CreateAddressValidation(result));
        }

        return output;
    }

    /// <summary>
    /// Follows the same pattern as the address variant: an empty list for null input, and one
    /// output entry for each input entry.
    /// </summary>
    public static List<AdminBankValidation> CreateBankValidateResults(List<AdminValidationJson> input)
    {
        List<AdminBankValidation> output = new List<AdminBankValidation>();
        if (input == null)
        {
            return output;
        }

        foreach (AdminValidationJson result in input)
        {
            output.Add(CreateBankValidation(result));
        }

        return output;
    }

    /// <summary>
    /// Produces one contact validation for each input entry and never filters; a null list gives an
    /// empty list.
    /// </summary>
    public static List<AdminContactValidation> CreateContactValidateResults(List<AdminValidationJson> input)
    {
        List<AdminContactValidation> output = new List<AdminContactValidation>();
        if (input == null)
        {
            return output;
        }

        foreach (AdminValidationJson result in input)
        {
            output.Add(CreateContactValidation(result));
        }

        return output;
    }

    /// <summary>
    /// Produces one profile validation for each input entry; a null list gives an empty list.
    /// </summary>
    public static List<AdminProfileValidation> CreateProfileValidateResults(List<AdminValidationJson> input)
    {
        List<AdminProfileValidation> output = new List<AdminProfileValidation>();
        if (input == null)
        {
            return output;
        }

        foreach (AdminValidationJson result in input)
        {
            output.Add(CreateProfileValidation(result));
        }

        return output;
    }

    /// <summary>
    /// A field name or error code that does not parse falls back to that enum's Unknown member
    /// instead of failing. This keeps the one-in, one-out count of the list mappers, unlike the
    /// step and file-type lists further down, which drop Unknown entries.
    /// </summary>
    public static AdminAddressValidation CreateAddressValidation(AdminValidationJson input)
    {
        return new AdminAddressValidation
        {
            FieldName = input.fieldName.ToEnumFromDescription<AdminAddressFieldName>(AdminAddressFieldName.Unknown),
            ErrorCode = input.errorCode.ToEnumFromDescription<AdminAddressErrorCode>(AdminAddressErrorCode.Unknown)
        };
    }

    /// <summary>
    /// Unparsed bank field names and error codes both fall back to their Unknown members.
    /// </summary>
    public static AdminBankValidation CreateBankValidation(AdminValidationJson input)
    {
        return new AdminBankValidation
        {
            FieldName = input.fieldName.ToEnumFromDescription<AdminBankFieldName>(AdminBankFieldName.Unknown),
            ErrorCode = input.errorCode.ToEnumFromDescription<AdminBankErrorCode>(AdminBankErrorCode.Unknown)
        };
    }

    /// <summary>
    /// Unparsed contact field names and error codes both fall back to their Unknown members.
    /// </summary>
    public static AdminContactValidation CreateContactValidation(AdminValidationJson input)
    {
        return new AdminContactValidation
        {
            FieldName = input.fieldName.ToEnumFromDescription<AdminContactFieldName>(AdminContactFieldName.Unknown),
            ErrorCode = input.errorCode.ToEnumFromDescription<AdminContactErrorCode>(AdminContactErrorCode.Unknown)
        };
    }

    /// <summary>
    /// Unparsed profile field names and error codes both fall back to their Unknown members.
    /// </summary>
    public static AdminProfileValidation CreateProfileValidation(AdminValidationJson input)
    {
        return new AdminProfileValidation
        {
            FieldName = input.fieldName.ToEnumFromDescription<AdminProfileFieldName>(AdminProfileFieldName.Unknown),
            ErrorCode = input.errorCode.ToEnumFromDescription<AdminProfileErrorCode>(AdminProfileErrorCode.Unknown)
        };
    }
    #endregion
    
    #region AdminContactProfile
    /// <summary>
    /// Works in the opposite direction, from the internal model to request JSON. A null model gives
    /// a default-constructed JSON object rather than null, so a request body object always exists.
    /// </summary>
    public static AdminContactJson CreateContactJson(AdminContact input)
    {
        if (input == null)
        {
            return new AdminContactJson();
        }
        
        return new AdminContactJson
        {
            email = input.Email,
            phoneNumber = input.PhoneNumber
        };
    }

    /// <summary>
    /// Only the first name and social security number are carried into the update request. A null
    /// input gives an empty request object.
    /// </summary>
    public static AdminUpdateProfileJson CreateUpdateProfileJson(AdminUpdateProfile input)
    {
        if (input == null)
        {
            return new AdminUpdateProfileJson();
        }
        
        return new AdminUpdateProfileJson
        {
            firstName = input.FirstName,
            socialSecurityNumber = input.SocialSecurityNumber
        };
    }
    
    /// <summary>
    /// A null bank model gives an empty AdminBankJson rather than null.
    /// </summary>
    public static AdminBankJson CreateBankJson(AdminBank input)
    {
        if (input == null)
        {
            return new AdminBankJson();
        }
        
        return new AdminBankJson
        {
            bankAccountNumber = input.BankAccountNumber
        };
    }

    /// <summary>
    /// NoAnswer is sent as a null incomePosition instead of its description. CreateSroi uses
    /// NoAnswer both when sroi is absent and as its parse fallback, so a null sent here comes back
    /// as NoAnswer.
    /// </summary>
    public static AdminSroiJson CreateSroiJson(AdminSroi input)
    {
        if (input == null)
        {
            return new AdminSroiJson();
        }
        
        return new AdminSroiJson
        {
            incomePosition = input.IncomePosition == IncomePositionType.NoAnswer ? null : input.IncomePosition.GetDescriptionFromEnumValue()
        };
    }
    
    /// <summary>
    /// The country goes through CreateCountryJson, which handles null itself, so an address without
    /// a country still carries an empty AdminCountryJson instead of null.
    /// </summary>
    public static AdminAddressJson CreateAddressJson(AdminAddress input)
    {
        if (input == null)
        {
            return new AdminAddressJson();
        }
        
        return new AdminAddressJson
        {
            city = input.City,
            country = CreateCountryJson(input.Country),
            houseNumber = input.HouseNumber,
            houseNumberSuffix = input.HouseNumberSuffix,
            postalCode = input.PostalCode,
            street = input.Street
        };
    }

    /// <summary>
    /// A null country gives an empty AdminCountryJson with both code and name unset.
    /// </summary>
    public static AdminCountryJson CreateCountryJson(AdminCountry input)
    {
        if (input == null)
        {
            return new AdminCountryJson();
        }
        
        return new AdminCountryJson
        {
            code = input.Code,
            name = input.Name
        };
    }

    /// <summary>
    /// Both parts read from the same response. CreateProfile copes with a missing profile and
    /// CreateEditableFields copes with a missing list, but response itself must be non-null because
    /// neither helper checks it.
    /// </summary>
    public static GetAdminProfileResult CreateProfileResult(AdminFlowProfileResponse response)
    {
        return new GetAdminProfileResult
        {
            Profile = CreateProfile(response),
            EditableFields = CreateEditableFields(response)
        };
    }

    /// <summary>
    /// Only recognised field names are kept. For example, three strings of which one does not parse
    /// give a two-item list, because Unknown entries are skipped. A null editableFields list gives
    /// an empty list.
    /// </summary>
    public static List<AdminProfileFieldName> CreateEditableFields(AdminFlowProfileResponse response)
    {
        List<AdminProfileFieldName> editableFields = new List<AdminProfileFieldName>();
        if (response.editableFields != null)
        {
            foreach (string? editableField in response.editableFields)
            {
                AdminProfileFieldName type = editableField.ToEnumFromDescription<AdminProfileFieldName>(AdminProfileFieldName.Unknown);
                if (type != AdminProfileFieldName.Unknown)
                {
                    editableFields.Add(type);
                }
            }
        }

        return editableFields;
    }

    /// <summary>
    /// A missing profile gives a default AdminProfile. An unparsed gender falls back to
    /// GenderType.Unknown.
    /// </summary>
    public static AdminProfile CreateProfile(AdminFlowProfileResponse response)
    {
        if (response.profile == null)
        {
            return new AdminProfile();
        }

        AdminProfile profile = new AdminProfile
        {
            FirstName = response.profile.firstName,
            Gender = response.profile.gender.ToEnumFromDescription<GenderType>(GenderType.Unknown),
            Initials = response.profile.initials,
            LastName = response.profile.lastName,
            Nationality = response.profile.nationality,
            SocialSecurityNumber = response.profile.socialSecurityNumber
        };

        // DateOfBirth is assigned only when the nullable value is present; otherwise the property
        // keeps whatever default AdminProfile gives it.
        if (response.profile.dateOfBirth.HasValue)
        {
            profile.DateOfBirth = response.profile.dateOfBirth.Value;
        }

        return profile;
    }

    /// <summary>
    /// A missing contact gives an empty AdminContact. The response object itself must be non-null.
    /// </summary>
    public static AdminContact CreateContact(AdminFlowContactResponse response)
    {
        if (response.contact == null)
        {
            return new AdminContact();
        }
        
        return new AdminContact
        {
            Email = response.contact.email,
            PhoneNumber = response.contact.phoneNumber
        };
    }
    
    /// <summary>
    /// The response is read without a null check, so it must be present. Both phone numbers are
    /// copied as strings.
    /// </summary>
    public static OtpData CreateOtpData(AdminFlowSignGetOtpResponse response)
    {
        return new OtpData
        {
            ContactPhoneNumber = response.contactPhoneNumber,
            OtpPhoneNumber = response.otpPhoneNumber
        };
    }

    /// <summary>
    /// A missing bank gives an empty AdminBank. The response itself must be non-null.
    /// </summary>
    public static AdminBank CreateBank(AdminFlowBankResponse response)
    {
        if (response.bank == null)
        {
            return new AdminBank();
        }
        
        return new AdminBank
        {
            BankAccountNumber = response.bank.bankAccountNumber
        };
    }

    /// <summary>
    /// The empty case sets NoAnswer explicitly, which matches the parse fallback on the next
    /// branch. A missing sroi and an unrecognised income position therefore both end as NoAnswer.
    /// </summary>
    public static AdminSroi CreateSroi(AdminFlowSroiResponse response)
    {
        if (response.sroi == null)
        {
            return new AdminSroi {IncomePosition = IncomePositionType.NoAnswer};
        }
        
        return new AdminSroi
        {
            IncomePosition = response.sroi.incomePosition.ToEnumFromDescription(IncomePositionType.NoAnswer)
        };
    }

    /// <summary>
    /// The address and allowedCountrys are mapped independently. A null country list gives an empty
    /// AllowedCountries list, and a null address gives an empty AdminAddress.
    /// </summary>
    public static AdminAddressResult CreateAddressResult(AdminFlowAddressResponse response)
    {
        return new AdminAddressResult
        {
            Address = CreateAddress(response.address),
            AllowedCountries = CreateCountries(response.allowedCountrys)
        };
    }

    /// <summary>
    /// A null JSON address gives an empty AdminAddress. A missing country inside it becomes an
    /// empty AdminCountry through CreateCountry.
    /// </summary>
    public static AdminAddress CreateAddress(AdminAddressJson input)
    {
        if (input == null)
        {
            return new AdminAddress();
        }
        
        return new AdminAddress
        {
            City = input.city,
            Country = CreateCountry(input.country),
            HouseNumber = input.houseNumber,
            HouseNumberSuffix = input.houseNumberSuffix,
            PostalCode = input.postalCode,
            Street = input.street
        };
    }

    /// <summary>
    /// A null list gives an empty list. Null entries become empty AdminCountry objects instead of
    /// being dropped, so the count always matches the input.
    /// </summary>
    public static List<AdminCountry> CreateCountries(List<AdminCountryJson> input)
    {
        List<AdminCountry> output = new List<AdminCountry>();
        if (input == null)
        {
            return output;
        }

        foreach (AdminCountryJson country in input)
        {
            output.Add(CreateCountry(country));
        }

        return output;
    }

    /// <summary>
    /// This overload is picked when the argument's static type is AdminCountryJson. It fills only
    /// Code and Name, leaving the two document descriptions unset.
    /// </summary>
    public static AdminCountry CreateCountry(AdminCountryJson input)
    {
        if (input == null)
        {
            return new AdminCountry();
        }

        return new AdminCountry
        {
            Code = input.code,
            Name = input.name
        };
    }

    /// <summary>
    /// This overload is picked for DocumentCountryJson and additionally copies the ID-card and
    /// passport descriptions.
    /// </summary>
    public static AdminCountry CreateCountry(DocumentCountryJson input)
    {
        if (input == null)
        {
            return new AdminCountry();
        }

        return new AdminCountry
        {
            Code = input.code,
            Name = input.name,
            DescriptionIdCard = input.descriptionIdCard,
            DescriptionPassport = input.descriptionPassport
        };
    }
    #endregion

    #region Preboarding
    /// <summary>
    /// Unlike the admin-flow CreateContact overload, this one also tolerates a null response. Both
    /// a null response and a missing contact give an empty ConsultantContact.
    /// </summary>
    public static ConsultantContact CreateContact(PreboardingContactResponse response)
    {
        ConsultantContact result = new ConsultantContact();
        if (response == null || response.contact == null)
        {
            return result;
        }
        
        result.Name = response.contact.name;
        result.PhoneNumber = response.contact.phoneNumber;
        result.EmailAddress = response.contact.emailAddress;
        
        return result;
    }
    
    /// <summary>
    /// Iterates response.banks directly, so both the response and the list must be non-null. A null
    /// entry becomes a null BankInfo in the output, because CreateBankInfo returns null for null
    /// input.
    /// </summary>
    public static List<BankInfo> CreateBanks(PreboardingBanksResponse response)
    {
        List<BankInfo> output = new List<BankInfo>();
        foreach (PreboardingBankJson bank in response.banks)
        {
            output.Add(CreateBankInfo(bank));
        }

        return output;
    }

    /// <summary>
    /// Needs a non-null response with a non-null supportedCountries list. Each entry goes to the
    /// DocumentCountryJson overload, so it keeps its document descriptions.
    /// </summary>
    public static List<AdminCountry> CreateCountries(SupportedIdentityDocumentsResponse response)
    {
        List<AdminCountry> output = new List<AdminCountry>();
        foreach (DocumentCountryJson country in response.supportedCountries)
        {
            output.Add(CreateCountry(country));
        }

        return output;
    }
    #endregion
    
    #region VudChapters
    /// <summary>
    /// Private helper that only CreateVudChapters calls. It copies the title and explanation
    /// without a null check on the chapter.
    /// </summary>
    private static VudChapter Create(VudChapterJson vudChapterJson)
    {
        return new VudChapter
        {
            Explanation = vudChapterJson.explanation,
            Title = vudChapterJson.title
        };
    }
    
    /// <summary>
    /// Needs a non-null response and chapters list. Chapters keep their input order, and none are
    /// filtered.
    /// </summary>
    public static List<VudChapter> CreateVudChapters(VudChaptersResponse response)
    {
        List<VudChapter> output = new List<VudChapter>();
        foreach (VudChapterJson selectProcessTypeJson in response.chapters)
        {
            output.Add(Create(selectProcessTypeJson));
        }

        return output;
    }
    #endregion

    #region Onboarding Result
    /// <summary>
    /// The null-conditional access sends a null response and an empty or null result string to
    /// Error before any parsing. An unrecognised string also gives Error through the fallback, so
    /// callers see the same Error value in all three cases.
    /// </summary>
    public static AdminSubmitResult CreateAdminSubmitResult(AdminFlowSubmitResponse response)
    {
        if (string.IsNullOrEmpty(response?.adminSubmitResult))
        {
            return AdminSubmitResult.Error;
        }
        
        return response.adminSubmitResult.ToEnumFromDescription<AdminSubmitResult>(AdminSubmitResult.Error);
    }

    /// <summary>
    /// Uses the same three-way Error fallback as CreateAdminSubmitResult: null response, empty
    /// value, or unrecognised value.
    /// </summary>
    public static UploadIdentificationFileResult CreateUploadIdentificationFileResult(UploadIdentificationFileResponse response)
    {
        if (string.IsNullOrEmpty(response?.uploadIdentificationFileResult))
        {
            return UploadIdentificationFileResult.Error;
        }
        
        return response.uploadIdentificationFileResult.ToEnumFromDescription<UploadIdentificationFileResult>(UploadIdentificationFileResult.Error);
    }

    /// <summary>
    /// The response must be non-null. The submit result falls back to Error, the missing file types
    /// list is empty when null, and unrecognised file types are dropped from it.
    /// </summary>
    public static IdentificationSubmitResultData CreateIdentificationSubmitResultData(IdentificationSubmitResponse response)
    {
        IdentificationSubmitResultData result = new IdentificationSubmitResultData
        {
            IdentificationSubmitResult = CreateIdentificationSubmitResult(response.identificationSubmitResult),
            MissingFileTypes = CreateIdentificationFileTypes(response.missingFileTypes)
        };
        return result;
    }

    /// <summary>
    /// This one reads response.identificationRestartResult without the null-conditional, so it
    /// needs a non-null response. An empty or unrecognised value gives Error.
    /// </summary>
    public static IdentificationRestartResult CreateIdentificationRestartResult(IdentificationRestartResponse response)
    {
        if (string.IsNullOrEmpty(response.identificationRestartResult))
        {
            return IdentificationRestartResult.Error;
        }
        
        return response.identificationRestartResult.ToEnumFromDescription<IdentificationRestartResult>(IdentificationRestartResult.Error);
    }

    /// <summary>
    /// A null response, an empty value and an unrecognised value all give
    /// SelectProcessTypeResult.Error.
    /// </summary>
    public static SelectProcessTypeResult CreateSelectProcessTypeResult(SelectProcessTypeResponse response)
    {
        if (string.IsNullOrEmpty(response?.selectProcessTypeResult))
        {
            return SelectProcessTypeResult.Error;
        }
        
        return response.selectProcessTypeResult.ToEnumFromDescription<SelectProcessTypeResult>(SelectProcessTypeResult.Error);
    }

    /// <summary>
    /// File requirements whose type does not parse are dropped, and a null requirements list gives
    /// an empty list. The response itself must be non-null.
    /// </summary>
    public static SelectIdentityDocumentTypeResultData CreateSelectIdentityDocumentTypeResultData(SelectIdentityDocumentTypeResponse response)
    {
        SelectIdentityDocumentTypeResultData result = new SelectIdentityDocumentTypeResultData
        {
            FileRequirements = CreateIdentificationFileRequirements(response.fileRequirements),
            SelectIdentityDocumentTypeResult = CreateSelectIdentityDocumentTypeResult(response.selectIdentityDocumentTypeResult)
        };
        return result;
    }

    /// <summary>
    /// Unwraps the single requirement and passes it to the private mapper. That mapper reads its
    /// fields directly, so fileRequirement must be present.
    /// </summary>
    public static IdentificationFileRequirement CreateIdentificationFileRequirement(SelfieRequirementsResponse response)
    {
        return CreateIdentificationFileRequirement(response.fileRequirement);
    }
    #endregion

    #region OnboardingProcess Info
    /// <summary>
    /// Each part copes with its own absence. Status and Step fall back to Unknown,
    /// OnlineOnboardingProcess and SelectedBank become null, and SelectedIDCountry becomes an empty
    /// AdminCountry. The response itself must be non-null.
    /// </summary>
    public static OnboardingProcessInfo CreateOnboardingProcessInfo(OnboardingStatusResponse response)
    {
        OnboardingProcessInfo onboardingProcessInfo = new OnboardingProcessInfo();
        onboardingProcessInfo.Status = CreateUserOnboardingStatus(response.onboardingStatus);
        onboardingProcessInfo.Step = CreateUserOnboardingStep(response.onboardingStep);
        onboardingProcessInfo.OnlineOnboardingProcess = CreateOnlineOnboardingProcess(response.onlineProcessInfo); 
        onboardingProcessInfo.SelectedBank = CreateBankInfo(response.selectedBank);
        onboardingProcessInfo.SelectedIDCountry = CreateCountry(response.selectedIDCountry);
        
        // DueDate is set only when the server sent one; otherwise it keeps the default from
        // OnboardingProcessInfo.
        if (response.dueDateTime.HasValue)
        {
            onboardingProcessInfo.DueDate = response.dueDateTime.Value;
        }

        return onboardingProcessInfo;
    }

    /// <summary>
    /// The checks run in a fixed order and the first match wins. For example, Step Offline on a
    /// process for which IsExpired returns true gives NotStarted, not Preboarding, because the
    /// expiry check comes first. Step Finished wins even over expiry.
    /// </summary>
    public static OnboardingNavigationType GetOnboardingNavigationType(OnboardingProcessInfo? data)
    {
        // A null info, or NoProcess status together with Unknown step, means there is no process
        // at all. NoProcess status with any known step falls through to the step checks below.
        if (data == null || (data.Status == UserOnboardingStatus.NoProcess
                             && data.Step == UserOnboardingStep.Unknown))
        {
            return OnboardingNavigationType.NoProcess;
        }
            
        if (data.Step == UserOnboardingStep.Finished)
        {
            return OnboardingNavigationType.Finished;
        }
            
        // At this point data is known to be non-null, so the property pattern acts as a plain
        // comparison of Step with FlowSelection.
        if (data is {Step: UserOnboardingStep.FlowSelection } || data.IsExpired())
        {
            return OnboardingNavigationType.NotStarted;
        }
            
        if (data.Step == UserOnboardingStep.Offline)
        {
            return OnboardingNavigationType.Preboarding;
        }

        if (data.Step == UserOnboardingStep.Online)
        {
            // The identification flow comes before the admin flow, so the admin screens only show
            // once identification has reached Succes or is absent. A null flow does not match the
            // property pattern and is skipped, and so is a missing OnlineOnboardingProcess.
            if (data.OnlineOnboardingProcess?.IdentificationFlow is { Status: not IdentificationFlowStatus.Succes })
            {
                return OnboardingNavigationType.IdentificationFlow;
            }
                
            // An unfinished admin flow goes to Signing when any of its steps is an active Sign
            // step, and to AdminFlow otherwise. The AdminFlowInfo overload of HasActiveSignStep is
            // used because the argument is already a flow.
            if (data.OnlineOnboardingProcess?.AdminFlow is { Status: not AdminFlowStatus.Succes })
            {
                if (HasActiveSignStep(data.OnlineOnboardingProcess.AdminFlow))
                {
                    return OnboardingNavigationType.Signing;
                }
                
                return OnboardingNavigationType.AdminFlow;
            }
            
            // Step Online with both flows at Succes, or absent, counts as finished, the same as
            // Step Finished.
            return OnboardingNavigationType.Finished;
        }

        // Reached for step values none of the checks above handle, for example Step Unknown with a
        // status other than NoProcess on a process that has not expired. Debug.Fail acts only in
        // debug builds; a release build returns NoProcess.
        System.Diagnostics.Debug.Fail("Something went wrong. All possibilities should be handled");
        return OnboardingNavigationType.NoProcess;
    }

    /// <summary>
    /// Returns false when data, its online process or its admin flow is missing, and otherwise
    /// hands the flow to the flow-level overload.
    /// </summary>
    public static bool HasActiveSignStep(OnboardingProcessInfo? data)
    {
        if (data is not {OnlineOnboardingProcess:{}} || data.OnlineOnboardingProcess.AdminFlow == null)
        {
            return false;
        }

        return HasActiveSignStep(data.OnlineOnboardingProcess.AdminFlow);
    }
    
    /// <summary>
    /// Steps is enumerated without a null check. Flows built by CreateAdminFlow always get a list,
    /// which is empty when the server sent none, and that list already has Unknown steps removed.
    /// </summary>
    public static bool HasActiveSignStep(AdminFlowInfo adminFlow)
    {
        foreach (AdminFlowStepInfo adminFlowStepInfo in adminFlow.Steps)
        {
            if (adminFlowStepInfo is {Step: AdminFlowStep.Sign, Active: true})
            {
                return true;
            }
        }

        return false;
    }


    #endregion

    #region Banks
    /// <summary>
    /// Unlike most mappers here, a null input gives null rather than an empty object. A process
    /// with no selected bank therefore has a null SelectedBank, and CreateBanks can contain null
    /// entries.
    /// </summary>
    public static BankInfo CreateBankInfo(PreboardingBankJson input)
    {
        if(input == null)
        {
            return null;
        }

        return new BankInfo
        {
            Code = input.code,
            Name = input.name,
            UrlImage = input.urlImage
        };
    }
    #endregion

    #region Identification
    /// <summary>
    /// A null response or a null list gives an empty list. Document types that do not parse are
    /// left out, so the result holds only recognised types.
    /// </summary>
    public static List<IdentificationDocumentType> CreateIdentifityDocumentTypes(IdentityDocumentTypesResponse response)
    {
        List<IdentificationDocumentType> output = new List<IdentificationDocumentType>();

        if (response == null || response.identityDocumentTypes == null)
        {
            return output;
        }
        
        foreach (string? identityDocumentType in response.identityDocumentTypes)
        {
            IdentificationDocumentType type = CreateIdentificationDocumentType(identityDocumentType);
            if (type != IdentificationDocumentType.Unknown)
            {
                output.Add(type);
            }
        }

        return output;
    }
    /// <summary>
    /// Returns null when the process is absent. GetOnboardingNavigationType depends on this through
    /// its null-conditional access to OnlineOnboardingProcess.
    /// </summary>
    private static OnlineOnboardingProcessInfo CreateOnlineOnboardingProcess(OnlineProcessInfoJson process)
    {
        if (process == null)
        {
            return null;
        }
        
        OnlineOnboardingProcessInfo info = new OnlineOnboardingProcessInfo
        {
            Status = CreateOnlineOnboardingProcessStatus(process.onlineProcessInfoStatus),
            IdentificationFlow = CreateIdentificationFlow(process.identificationFlowInfo),
            AdminFlow = CreateAdminFlow(process.adminFlowInfo)
        };

        return info;
    }
    
    /// <summary>
    /// Returns null for a missing flow. A missing or unrecognised selected method stays
    /// NotSelected, while the allowed-methods list silently drops such entries.
    /// </summary>
    private static AdminFlowInfo CreateAdminFlow(AdminFlowInfoJson flow)
    {
        if (flow == null)
        {
            return null;
        }
        
        AdminFlowInfo info = new AdminFlowInfo
        {
            Status = CreateAdminFlowStatus(flow.adminFlowStatus),
            Steps = CreateAdminFlowSteps(flow.steps),
            SelectedSignMethod = CreateSignMethodType(flow.selectedSignMethod),
            AllowedSignMethods = CreateSignMethods(flow.allowedSignMethods)
        };

        return info;
    }

    /// <summary>
    /// NotSelected serves both as the parse fallback and as the filter, so unrecognised method
    /// strings vanish from the list instead of appearing as NotSelected.
    /// </summary>
    private static List<SignMethodType> CreateSignMethods(List<string> input)
    {
        List<SignMethodType> output = new List<SignMethodType>();

        if (input == null)
        {
            return output;
        }
        
        foreach (string adminFlowType in input)
        {
            SignMethodType type = CreateSignMethodType(adminFlowType);
            if (type != SignMethodType.NotSelected)
            {
                output.Add(type);
            }
        }

        return output;
    }
    
    /// <summary>
    /// Returns null for a missing flow. The status falls back to NotStarted and the document type
    /// to Unknown, and steps that do not parse are dropped.
    /// </summary>
    private static IdentificationFlowInfo CreateIdentificationFlow(IdentificationFlowInfoJson flow)
    {
        if (flow == null)
        {
            return null;
        }
        
        IdentificationFlowInfo info = new IdentificationFlowInfo
        {
            Status = CreateIdentificationFlowStatus(flow.identificationFlowStatus),
            Steps = CreateIdentificationFlowSteps(flow.steps),
            SelectedIdentityDocumentType = CreateIdentificationDocumentType(flow.selectedIdentityDocumentType)
        };

        return info;
    }

    /// <summary>
    /// Requirements whose file type comes out as Unknown are skipped. Each element is dereferenced
    /// in the single-item mapper, so null elements are not expected.
    /// </summary>
    private static List<IdentificationFileRequirement> CreateIdentificationFileRequirements(List<IdentificationFileRequirementJson> input)
    {
        List<IdentificationFileRequirement> output = new List<IdentificationFileRequirement>();

        if (input == null)
        {
            return output;
        }
        
        foreach (IdentificationFileRequirementJson identificationFileRequirement in input)
        {
            IdentificationFileRequirement requirement = CreateIdentificationFileRequirement(identificationFileRequirement);
            if (requirement.IdentificationFileType != IdentificationFileType.Unknown)
            {
                output.Add(requirement);
            }
        }

        return output;
    }

    /// <summary>
    /// The MIME types and the size limits are taken as the server sent them. Only the file type is
    /// parsed, with Unknown as its fallback.
    /// </summary>
    private static IdentificationFileRequirement CreateIdentificationFileRequirement(IdentificationFileRequirementJson input)
    {
        return new IdentificationFileRequirement
        {
            AllowedMimeTypes = input.allowedMimeTypes,
            IdentificationFileType = CreateIdentificationFileType(input.identificationFileType),
            MaxSize = input.maxSize,
            MinSize = input.minSize
        };
    }

    /// <summary>
    /// Only steps whose Step value parsed are kept. A step whose Status or Error came out as
    /// Unknown still stays in the list.
    /// </summary>
    private static List<IdentificationFlowStepInfo> CreateIdentificationFlowSteps(List<IdentificationFlowStepInfoJson> input)
    {
        List<IdentificationFlowStepInfo> output = new List<IdentificationFlowStepInfo>();

        if (input == null)
        {
            return output;
        }
        
        foreach (IdentificationFlowStepInfoJson identificationFlowStepInfoJson in input)
        {
            IdentificationFlowStepInfo info = CreateIdentificationFlowStepInfo(identificationFlowStepInfoJson);
            if (info.Step != IdentificationFlowStep.Unknown)
            {
                output.Add(info);
            }
        }

        return output;
    }

    /// <summary>
    /// Only steps whose Step value parsed are kept. HasActiveSignStep relies on this list never
    /// being null.
    /// </summary>
    private static List<AdminFlowStepInfo> CreateAdminFlowSteps(List<AdminFlowStepInfoJson> input)
    {
        List<AdminFlowStepInfo> output = new List<AdminFlowStepInfo>();

        if (input == null)
        {
            return output;
        }
        
        foreach (AdminFlowStepInfoJson adminFlowStepInfoJson in input)
        {
            AdminFlowStepInfo info = CreateAdminFlowStepInfo(adminFlowStepInfoJson);
            if (info.Step != AdminFlowStep.Unknown)
            {
                output.Add(info);
            }
        }

        return output;
    }

    /// <summary>
    /// A step error that is absent or empty becomes None. A step error that is present but
    /// unrecognised becomes UnknownError, which keeps "no error" distinct from "an error this code
    /// does not know".
    /// </summary>
    private static IdentificationFlowStepInfo CreateIdentificationFlowStepInfo(IdentificationFlowStepInfoJson input)
    {
        IdentificationFlowStepInfo info = new IdentificationFlowStepInfo
        {
            Active = input.active,
            Interactable = input.interactable,
            Error = CreateIdentificationFlowError(input.identificationFlowError),
            Step = CreateIdentificationFlowStep(input.identificationFlowStep),
            Status = CreateFlowStepStatus(input.flowStepStatus)
        };
        return info;
    }

    /// <summary>
    /// Errors follow the same two-way split as the identification steps: absent gives None,
    /// unrecognised gives Unknown.
    /// </summary>
    private static AdminFlowStepInfo CreateAdminFlowStepInfo(AdminFlowStepInfoJson input)
    {
        AdminFlowStepInfo info = new AdminFlowStepInfo
        {
            Active = input.active,
            Interactable = input.interactable,
            Step = CreateAdminFlowStep(input.adminFlowStep),
            Status = CreateFlowStepStatus(input.flowStepStatus),
            Error = CreateAdminFlowStepError(input.adminFlowStepError)
        };
        return info;
    }

    /// <summary>
    /// An empty or unrecognised result becomes Error.
    /// </summary>
    private static IdentificationSubmitResult CreateIdentificationSubmitResult(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationSubmitResult.Error;
        }
        
        return type.ToEnumFromDescription<IdentificationSubmitResult>(IdentificationSubmitResult.Error);
    }
    
    /// <summary>
    /// An empty or unrecognised result becomes Error.
    /// </summary>
    private static SelectIdentityDocumentTypeResult CreateSelectIdentityDocumentTypeResult(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return SelectIdentityDocumentTypeResult.Error;
        }
        
        return type.ToEnumFromDescription<SelectIdentityDocumentTypeResult>(SelectIdentityDocumentTypeResult.Error);
    }

    /// <summary>
    /// A null list gives an empty list. Unrecognised file types are left out.
    /// </summary>
    private static List<IdentificationFileType> CreateIdentificationFileTypes(List<string> types)
    {
        List<IdentificationFileType> output = new List<IdentificationFileType>();
        
        if (types == null)
        {
            return output;
        }
        
        foreach (string? response in types)
        {
            IdentificationFileType type = CreateIdentificationFileType(response);
            if (type != IdentificationFileType.Unknown)
            {
                output.Add(type);
            }
        }

        return output;
    }

    /// <summary>
    /// A missing or unrecognised status reads as NotStarted. Since that is not Succes,
    /// GetOnboardingNavigationType sends such a flow to AdminFlow or Signing.
    /// </summary>
    private static AdminFlowStatus CreateAdminFlowStatus(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return AdminFlowStatus.NotStarted;
        }
        
        return type.ToEnumFromDescription<AdminFlowStatus>(AdminFlowStatus.NotStarted);
    }

    /// <summary>
    /// A missing or unrecognised status reads as NotStarted, which routes the user to the
    /// IdentificationFlow screen.
    /// </summary>
    private static IdentificationFlowStatus CreateIdentificationFlowStatus(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationFlowStatus.NotStarted;
        }
        
        return type.ToEnumFromDescription<IdentificationFlowStatus>(IdentificationFlowStatus.NotStarted);
    }

    /// <summary>
    /// Two different fallbacks apply: an empty value means None, and a value that does not parse
    /// means UnknownError.
    /// </summary>
    private static IdentificationFlowError CreateIdentificationFlowError(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationFlowError.None;
        }
        
        return type.ToEnumFromDescription<IdentificationFlowError>(IdentificationFlowError.UnknownError);
    }

    /// <summary>
    /// A missing or unrecognised status becomes NotStarted.
    /// </summary>
    private static OnlineOnboardingProcessStatus CreateOnlineOnboardingProcessStatus(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return OnlineOnboardingProcessStatus.NotStarted;
        }
        
        return type.ToEnumFromDescription<OnlineOnboardingProcessStatus>(OnlineOnboardingProcessStatus.NotStarted);
    }

    /// <summary>
    /// An empty or null value returns Unknown directly, without calling ToEnumFromDescription.
    /// Callers filter on this Unknown value.
    /// </summary>
    private static IdentificationFileType CreateIdentificationFileType(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationFileType.Unknown;
        }
        
        return type.ToEnumFromDescription<IdentificationFileType>(IdentificationFileType.Unknown);
    }

    /// <summary>
    /// Unknown here makes CreateIdentificationFlowSteps drop the step.
    /// </summary>
    private static IdentificationFlowStep CreateIdentificationFlowStep(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationFlowStep.Unknown;
        }
        
        return type.ToEnumFromDescription<IdentificationFlowStep>(IdentificationFlowStep.Unknown);
    }

    /// <summary>
    /// Unknown here makes CreateAdminFlowSteps drop the step.
    /// </summary>
    private static AdminFlowStep CreateAdminFlowStep(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return AdminFlowStep.Unknown;
        }
        
        return type.ToEnumFromDescription<AdminFlowStep>(AdminFlowStep.Unknown);
    }

    /// <summary>
    /// An empty value gives None, and a value that does not parse gives Unknown.
    /// </summary>
    private static AdminFlowStepError CreateAdminFlowStepError(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return AdminFlowStepError.None;
        }
        
        return type.ToEnumFromDescription<AdminFlowStepError>(AdminFlowStepError.Unknown);
    }

    /// <summary>
    /// A missing or unrecognised step status becomes Unknown, and the step is kept anyway.
    /// </summary>
    private static FlowStepStatus CreateFlowStepStatus(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return FlowStepStatus.Unknown;
        }
        
        return type.ToEnumFromDescription<FlowStepStatus>(FlowStepStatus.Unknown);
    }

    /// <summary>
    /// An Unknown status together with an Unknown step is not treated as NoProcess by
    /// GetOnboardingNavigationType, because that check needs the NoProcess status.
    /// </summary>
    private static UserOnboardingStatus CreateUserOnboardingStatus(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return UserOnboardingStatus.Unknown;
        }
        
        return type.ToEnumFromDescription<UserOnboardingStatus>(UserOnboardingStatus.Unknown);
    }

    /// <summary>
    /// An Unknown step reaches the final fallback in GetOnboardingNavigationType unless the status
    /// is NoProcess or the process has expired.
    /// </summary>
    private static UserOnboardingStep CreateUserOnboardingStep(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return UserOnboardingStep.Unknown;
        }
        
        return type.ToEnumFromDescription<UserOnboardingStep>(UserOnboardingStep.Unknown);
    }

    /// <summary>
    /// Unknown marks document types to be filtered out, and it is the selected type when none was
    /// sent.
    /// </summary>
    private static IdentificationDocumentType CreateIdentificationDocumentType(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return IdentificationDocumentType.Unknown;
        }
        
        return type.ToEnumFromDescription<IdentificationDocumentType>(IdentificationDocumentType.Unknown);
    }

    /// <summary>
    /// NotSelected covers both a missing value and an unrecognised one.
    /// </summary>
    private static SignMethodType CreateSignMethodType(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return SignMethodType.NotSelected;
        }
        
        return type.ToEnumFromDescription<SignMethodType>(SignMethodType.NotSelected);
    }

    /// <summary>
    /// A public string-level parser: an empty or unrecognised value gives Error.
    /// </summary>
    public static SelectIdentityDocumentResult CreateSelectIdentityDocumentResult(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return SelectIdentityDocumentResult.Error;
        }

        return type.ToEnumFromDescription<SelectIdentityDocumentResult>(SelectIdentityDocumentResult.Error);
    }

    /// <summary>
    /// An empty or unrecognised sign-select result gives Error.
    /// </summary>
    public static AdminFlowSignSelectResult CreateAdminFlowSignSelectResult(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return AdminFlowSignSelectResult.Error;
        }

        return type.ToEnumFromDescription<AdminFlowSignSelectResult>(AdminFlowSignSelectResult.Error);
    }

    /// <summary>
    /// An empty or unrecognised OTP result gives Error.
    /// </summary>
    public static AdminFlowSignSetOtpResult CreateAdminFlowSignSetOtpResult(string type)
    {
        if (string.IsNullOrEmpty(type))
        {
            return AdminFlowSignSetOtpResult.Error;
        }

        return type.ToEnumFromDescription<AdminFlowSignSetOtpResult>(AdminFlowSignSetOtpResult.Error);
    }
    #endregion
}
