/*
 * Navigation input for the delete-account screen, giving the screen type and the body text it
 * shows.
 */
namespace MeltaVo.Core.Code.Settings.SettingsAccount
{
    public class DeleteAccountNavigationParameter
    {
        public DeleteAccountType DeleteAccountType { get; set; }
        public string BodyText { get; set; }
    }
}
