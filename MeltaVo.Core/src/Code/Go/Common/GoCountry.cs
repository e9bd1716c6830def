/*
 * Country option built from a code and a description; the third base argument is null.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public class GoCountry : GoSelectValue
    {
        public GoCountry(string code, string description) : base(code, description, null)
        {
        }
    }
}
