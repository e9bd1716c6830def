 /*
  * Total count of matching vacancies together with the vacancy items returned.
  */
 using MeltaVo.Core.Code.Vacancies.Common;
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class VacancySearchResult
    {
        public int Total { get; set; }
        public List<VacancyItem> Items { get; set; }
    }
}
