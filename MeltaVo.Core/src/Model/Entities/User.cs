/*
 * Stored user record holding a token, a pincode, identifiers, type strings and boolean flags for
 * roles and enabled features.
 */
using SQLite;

namespace MeltaVo.Core.Model.Entities
{
    public class User
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Token { get; set; }

        public string Pincode { get; set; }

        public string Username { get; set; }

        public string AccountIdentifier { get; set; }

        public string TalentIdentifier { get; set; }

        /// <summary>
        /// Held as text, so any retry counting has to parse it first and write it back as a string.
        /// </summary>
        public string PincodeRetryCount { get; set; }

        /// <summary>
        /// Plain boolean columns default to false on a new instance.
        /// </summary>
        public bool IsContact { get; set; }

        public bool IsEmployee { get; set; }

        public bool IsPlanned { get; set; }
        
        public bool IsGo { get; set; }

        public bool HasHealth { get; set; }

        public bool HasAdministrative { get; set; }

        public bool HasExternalPayroll { get; set; }

        public bool HasExtraShifts { get; set; }

        public bool HasDORVIMEX { get; set; }

        public string AccountType { get; set; }

        public string IplanType { get; set; }

        public string EmployeeType { get; set; }

        public string Working { get; set; }
    }
}
