/*
 * Stored string setting with one value per unique key.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities
{
    public class UserSetting
    {
        [PrimaryKey]
        public string Key { get; set; }

        public string Value { get; set; }
    }
} 
