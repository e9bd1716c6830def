/*
 * Stored language entry with a generated id, a language code and a display name.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities
{
    public class Language
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
