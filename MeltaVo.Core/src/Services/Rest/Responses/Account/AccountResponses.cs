/*
 * Response shapes for account calls, each deriving from BaseResponse. Several add one result
 * string for their operation. Login and account-rights responses share RoleSpecificationResponse,
 * which carries account type, role flags, user roles, user types and a talent identifier. Boolean
 * flags marked with NullValueHandling.Ignore stay false when the JSON value is null.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Account
{
    /// <summary>
    /// Carries only the BaseResponse fields and adds no account data.
    /// </summary>
    public class AcceptPrivacyStatementResponse : BaseResponse { }

    public class ActivateAccountResponse : BaseResponse
    {
        public string? activateAccountResult { get; set; }
    }

    /// <summary>
    /// Holds the new account id along with a result string and an optional error message.
    /// </summary>
    public class CreateAccountResponse : BaseResponse
    {
        public string? accountId { get; set; }
        public string? createAccountResult { get; set; }
        public string? createAccountErrorMessage { get; set; }
    }

    public class DeleteAccountResponse : BaseResponse
    {
        public string? deleteAccountResult { get; set; }
    }

    /// <summary>
    /// Adds nothing to RoleSpecificationResponse and reuses its role and user type fields.
    /// </summary>
    public class GetAccountRightsResponse : RoleSpecificationResponse { }

    /// <summary>
    /// Login result: the role data from the shared base plus the token and the account identifier.
    /// </summary>
    public class LoginResponse : RoleSpecificationResponse
    {
        public string? token { get; set; }
        public string? accountIdentifier { get; set; }
    }

    public class LogoutResponse : BaseResponse { }

    public class MayDeleteAccountResponse : BaseResponse
    {
        /// <summary>
        /// A JSON null for mayDelete is skipped on reading, so it reads as false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool mayDelete { get; set; }
        public string? bodyText { get; set; }
    }

    public class PasswordRequirementsResponse : BaseResponse
    {
        public List<PasswordRequirementJson>? requirements { get; set; }
    }

    /// <summary>
    /// Pairs a display label with a regex pattern, which is held here as a string and is not
    /// compiled.
    /// </summary>
    public class PasswordRequirementJson
    {
        public string? label { get; set; }
        public string? regex { get; set; }
    }

    public class PrivacyStatementChangedResponse : BaseResponse
    {
        /// <summary>
        /// A JSON null for changed is skipped on reading, so it reads as false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool changed { get; set; }
    }

    public class RequestUsernameResponse : BaseResponse
    {
        public string? requestUsernameResult { get; set; }
    }

    public class ResendActivationResponse : BaseResponse
    {
        public string? resendActivationResult { get; set; }
    }

    public class ResetPasswordResponse : BaseResponse
    {
        public string? resetPasswordResult { get; set; }
    }

    /// <summary>
    /// Abstract base for the login and account-rights responses, so both expose the same role and
    /// user type fields. This type is never created directly.
    /// </summary>
    public abstract class RoleSpecificationResponse : BaseResponse
    {
        public string? iplanAccountType { get; set; }
        /// <summary>
        /// These three flags ignore JSON nulls on reading, so a missing or null flag reads as
        /// false.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isEmployee { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isContact { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool isStudent { get; set; }
        public UserRolesJson? userRoles { get; set; }
        public List<UserTypeJson>? userTypes { get; set; }
        public string? talentIdentifier { get; set; }
    }

    /// <summary>
    /// Wraps the list of role names, and roles stays null when it is absent from the JSON.
    /// </summary>
    public class UserRolesJson
    {
        public List<string>? roles { get; set; }
    }

    /// <summary>
    /// Name-value pair describing one user type.
    /// </summary>
    public class UserTypeJson
    {
        public string? name { get; set; }
        public string? value { get; set; }
    }

    /// <summary>
    /// Adds only a token to the base response fields.
    /// </summary>
    public class VerifyAccountResponse : BaseResponse
    {
        public string? token { get; set; }
    }
}
