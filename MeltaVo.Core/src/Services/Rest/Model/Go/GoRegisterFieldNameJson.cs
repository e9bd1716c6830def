/*
 * JSON wrapper around a single field name string.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoRegisterFieldNameJson
    {
        public string fieldName { get; set; }
    }
}
