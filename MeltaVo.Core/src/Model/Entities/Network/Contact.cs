/*
 * Stored contact holding an identifier, name parts including an insertion, a function and a hex
 * color code string, under a generated id.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities.Network
{
    public class Contact
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Identifier { get; set; }
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Insertion { get; set; }
        public string Function { get; set; }
        public string HexColorCode { get; set; }
    }
}
