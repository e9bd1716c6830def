/*
 * One week as the server sends it: year and week number as strings, plus two status flags.
 */
namespace MeltaVo.Core.Services.Rest.Model.Expenses
{
    public class ExpensesWeekJson
    {
        public string year { get; set; }
        public string weekNumber { get; set; }
        public bool allDeclarationsSubmitted { get; set; }
        public bool declarationsAllowed { get; set; }
    }
}
