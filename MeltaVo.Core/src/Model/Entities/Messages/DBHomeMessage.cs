/*
 * Stored home messages, each owning a list of name-value parameter rows that are saved and deleted
 * with it through the cascading relation.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MeltaVo.Core.Model.Entities.Messages
{
    public class DBHomeMessage
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DBHomeMessageParameter> Parameters { get; set; }

        /// <summary>
        /// Numeric timestamp, the same kind of long that HomeMessage.SetCreationDate(long) turns
        /// into a DateTime with FromUnixTime.
        /// </summary>
        public long CreationDate { get; set; }

        public string MessageId { get; set; }

        public string MessageType { get; set; }
    }

    public class DBHomeMessageParameter
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [ForeignKey(typeof(DBHomeMessage))]
        public int DBHomeMessageId { get; set; }

        public string Value { get; set; }

        public string Name { get; set; }
    }
}
