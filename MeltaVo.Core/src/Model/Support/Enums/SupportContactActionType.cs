/*
 * Enumerates contact channels without Description strings, with None at 0 as the default.
 */
namespace MeltaVo.Core.Model.Support.Enums;
public enum SupportContactActionType
{
    None,
    Twitter,
    Facebook,
    LinkedIn,
    Call,
    Form
}
