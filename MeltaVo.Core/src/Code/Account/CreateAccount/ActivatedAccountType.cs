namespace MeltaVo.Core.Code.Account.CreateAccount
{
    /// <summary>
    /// Result of an account activation request; NotDefined is the default before the server
    /// answers.
    /// </summary>
    public enum ActivatedAccountType
    {
        NotDefined,

        /*Activation link send, user needs to check email*/
        SendLink,

        /*An email is send, but due to active link, no new activation link is resend*/
        ReSendLink,

        /*It is tried to activate an account that already has been activated*/
        ActivationActivated,

        /*Activation link is wrong, user can request for a new one*/
        FailedActivation,

        /*There are contact found, however due to mulitple accounts, no unique one could be determined*/
        TwoAccounts,

        /*There is no new activation possible for this email. Either is allready activated or it is not allowed due to certain rules.*/
        NoActiveActivation
    }
}
