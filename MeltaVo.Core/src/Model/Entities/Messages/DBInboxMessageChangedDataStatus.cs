/*
 * Enumerates inbox message change states, with Unknown last at value 3.
 */
namespace MeltaVo.Core.Model.Entities.Messages;
public enum DBInboxMessageChangedDataStatus
{
    IsRead,
    IsUnread,
    IsDeleted,
    Unknown
}
