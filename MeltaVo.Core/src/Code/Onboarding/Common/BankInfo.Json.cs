/*
 * Describes a bank offered for selection, the type GetBanksAsync lists and SelectBankAsync takes
 * back, with its kind stored as a string-named enum.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BankType
    {
        [Display(Description = "MULTIPLE_FLOW")]
        MultipleFlow,

        [Display(Description = "INFORMATION_FLOW")]
        InformationFlow
    }

    public partial class BankInfo
    {
        [JsonProperty("bank")]
        public string Bank { get; set; }
        [JsonProperty("language")]
        public string Language { get; set; }
        [JsonProperty("logoUri")]
        public string LogoUri { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("type")]
    public BankType Type { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft reads and writes it under its own name, IsSelected.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
