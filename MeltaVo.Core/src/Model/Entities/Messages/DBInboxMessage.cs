/*
 * Stored inbox messages with title, body, read and audit flags and type fields, each owning
 * name-value parameter rows saved with it by cascade.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace MeltaVo.Core.Model.Entities.Messages
{
    public class DBInboxMessage
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// The cascade applies only to writes and deletes made through the SQLiteNetExtensions
        /// recursive methods; plain SQLite calls leave the parameter rows untouched.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<DBInboxMessageParameter> Parameters { get; set; }

        public string MessageId { get; set; }
    
        public long CreationDate { get; set; }

        public string Body { get; set; }

        public string Title { get; set; }

        public bool IsRead { get; set; }

        public bool IsAuditable { get; set; }

        public string MessageType { get; set; }

        public string MessageGroupType { get; set; }
    }

    public class DBInboxMessageParameter
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Links each parameter row back to the Id of the message that owns it.
        /// </summary>
        [ForeignKey(typeof(DBInboxMessage))]
        public int DBInboxMessageId { get; set; }

        public string Value { get; set; }

        public string Name { get; set; }
    }
}
