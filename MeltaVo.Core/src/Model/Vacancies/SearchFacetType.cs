/*
 * Kind of vacancy search facet: SINGLE (0) or MULTI (1).
 */
namespace MeltaVo.Core.Model.Vacancies
{
    public enum SearchFacetType
    {
        SINGLE,
        MULTI
    }
}
