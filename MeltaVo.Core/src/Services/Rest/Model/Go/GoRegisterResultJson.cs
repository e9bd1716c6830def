/*
 * JSON registration result: a status string plus a list of field names.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoRegisterResultJson
    {
        public string status { get; set; }

        public List<GoRegisterFieldNameJson> fieldNames { get; set; }
    }
}
