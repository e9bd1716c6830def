/*
 * Content states of a multi-line input field: none, success or error.
 */
namespace MileFen.Core.Enums;

public enum MultiLineInputFieldContentState
{
    None,
    Success,
    Error,
}
