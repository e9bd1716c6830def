/*
 * Mutable holder of account and role attributes: string fields for account, plan and employee
 * types, and boolean flags for roles and feature areas. The constructor sets nothing, so strings
 * start as null and flags start as false.
 */
namespace MeltaVo.Core.Model
{
    public class RoleInformation
    {
		public string IplanAccountType { get; set; }
		public bool IsEmployee { get; set; }
		public bool IsContact { get; set; }
		public bool IsGo { get; set; }
		public bool HasHealth { get; set; }
		public bool HasAdministrative { get; set; }
		public bool HasExtraShifts { get; set; }
		public bool HasExternalPayroll { get; set; }
		public bool HasDORVIMEX { get; set; }
		public string AccountType { get; set; }
		public string IplanType { get; set; }
		public string EmployeeType { get; set; }
		public string Working { get; set; }
		public string TalentIdentifier { get; set; }

        public RoleInformation()
        {
        }
    }
}
