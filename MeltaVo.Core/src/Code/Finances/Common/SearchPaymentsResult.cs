/*
 * Holds one page of mapped payments with the total reported by the search response.
 */
using System.Collections.Generic; 

namespace MeltaVo.Core.Code.Finances.Common
{
    public class SearchPaymentsResult
    {
        public long Total { get; set; }
        public List<Payment> Items { get; set; }
    }
}
