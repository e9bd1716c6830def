/*
 * Experience option built from a code and a description; ToString returns Description, so displays
 * show its text.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public class GoExperience : GoSelectValue
    {
        public GoExperience(string code, string description) : base(code, description, null)
        {
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
