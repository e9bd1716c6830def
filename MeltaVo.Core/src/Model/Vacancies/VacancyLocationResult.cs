/*
 * Cities found for a location, plus a flag saying whether the city or postal code was valid.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class VacancyLocationResult
    {
        public List<string> cities { get; set; }
        public bool isValidCityOrPostalCode { get; set; }
    }
}
