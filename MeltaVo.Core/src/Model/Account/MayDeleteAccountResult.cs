/*
 * Reports whether an account may be deleted, along with body text.
 */
namespace MeltaVo.Core.Model.Account
{
    public class MayDeleteAccountResult
    {
        public bool MayDelete { get; set; }

        public string BodyText { get; set; }
    }
}
