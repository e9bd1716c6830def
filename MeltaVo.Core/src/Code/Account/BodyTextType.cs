/*
 * Kinds of account body text: explanation, confirmation or error.
 */
namespace MeltaVo.Core.Code.Account
{
    public enum BodyTextType
    {
        Explanation,
        Confirm,
        Error
    }
}
