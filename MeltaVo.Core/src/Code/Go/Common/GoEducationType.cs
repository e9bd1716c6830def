/*
 * Education-type option built from a code and a description; the third base argument is null.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public class GoEducationType : GoSelectValue
    {
        public GoEducationType(string code, string description) : base(code, description, null)
        {
        }
    }
}
