/*
 * Wraps a single name string and has no other members.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftTypeJson
    {
        public string name { get; set; }
    }
}
