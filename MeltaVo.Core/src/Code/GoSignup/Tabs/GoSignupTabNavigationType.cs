/*
 * Lists three navigation moves: previous step, next step, or back home.
 */
namespace MeltaVo.Core.Code.GoSignup.Tabs
{
    public enum GoSignupTabNavigationType
    {
        PreviousStep,
        NextStep,
        BackToHome
    }
}
