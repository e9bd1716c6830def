/*
 * Maps the operating company to its display name; Current is fixed to DALDAREN, so CompanyName
 * always returns "Northbridge".
 */
namespace MeltaVo.Core
{
    public static class CompanyUtils
    {
        public static OperationCompany Current => OperationCompany.DALDAREN;

        public static string CompanyName
        {
            get
            {
                // Any enum value without a branch here maps to an empty string.
                if (Current == OperationCompany.DALDAREN)
                {
                    return "Northbridge";
                }
                else if (Current == OperationCompany.YACHT)
                {
                    return "Seaview";
                }
                else if (Current == OperationCompany.TALDEVEX)
                {
                    return "Quickstaff";
                }
                else return string.Empty;
            }
        }
    }
}
