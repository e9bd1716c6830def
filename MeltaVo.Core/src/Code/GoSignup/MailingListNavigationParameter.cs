/*
 * Navigation parameter holding one read-only flag, set only through the constructor, for whether
 * mailing is allowed.
 */
namespace MeltaVo.Core.Code.GoSignup
{
    public class MailingListNavigationParameter
    {
        public bool AllowMailing { get; }

        public MailingListNavigationParameter(bool allowMailing)
        {
            AllowMailing = allowMailing;
        }
    }
}
