/*
 * Stores, for each message type, whether that type is hidden.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities
{
    public class InternalMessage
    {   
        [PrimaryKey]
        public string MessageType { get; set; }
        
        public bool Hide { get; set; }
    }
} 
