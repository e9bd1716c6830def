/*
 * Stored flag recording whether the message with a given id is hidden.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities.Messages
{
    public class DBHomeHideData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string MessageId { get; set; }

        public bool IsHidden { get; set; }
    }
}
