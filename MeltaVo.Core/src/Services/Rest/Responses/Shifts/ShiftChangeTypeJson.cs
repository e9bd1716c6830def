/*
 * Wraps one change name string, used as an item in ShiftJson.changes.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftChangeTypeJson
    {
        public string name { get; set; }
    }
}
