/*
 * Wraps one action name string, used as an item in ShiftJson.allowedActions.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftAllowedActionJson
    {
        public string name { get; set; }
    }
}
