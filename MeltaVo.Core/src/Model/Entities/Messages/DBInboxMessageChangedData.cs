/*
 * Stored record of a status change to one inbox message, with its timestamp, its read state before
 * the change and its group type.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities.Messages
{
    public class DBInboxMessageChangedData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MessageId { get; set; }

        public string Status { get; set; }

        public long TimeStamp { get; set; }

        public bool WasReadBeforeChange { get; set; }

        public string MessageGroupType { get; set; }
    }
}
