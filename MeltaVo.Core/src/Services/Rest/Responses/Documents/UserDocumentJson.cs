/*
 * Summary of one user document: numeric id, name and optional creation date.
 */
using System;


using MeltaVo.Core.Services.Rest.Converters;

using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Documents
{
    public class UserDocumentJson
    {
        /// <summary>
        /// A JSON null leaves documentId at 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long documentId { get; set; }
        public string documentName { get; set; }
        /// <summary>
        /// Read through CustomDateConverter; nullable, so an absent date stays null.
        /// </summary>
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime? creationDate { get; set; }
    }
}
