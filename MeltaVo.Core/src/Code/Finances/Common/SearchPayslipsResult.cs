/*
 * Holds one page of mapped payslips with the total reported by the search response.
 */
using System.Collections.Generic; 

namespace MeltaVo.Core.Code.Finances.Common
{
    public class SearchPayslipsResult
    {
        public long Total { get; set; }
        public List<Payslip> Items { get; set; }
    }
}
