/*
 * None is -1, so CannotDeleteAccount is 0, the default, and CanDeleteAccount is 1.
 */
namespace MeltaVo.Core.Code.Settings.SettingsAccount;
public enum DeleteAccountType
{
    None = -1,
    CannotDeleteAccount,
    CanDeleteAccount,
}
