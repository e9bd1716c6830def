/*
 * Notice states; Custom sits beside info, warning, error and success.
 */
namespace MileFen.Core.Enums;

public enum NoticeState
{
    Info,
    Warning,
    Error,
    Success,
    Custom
}
