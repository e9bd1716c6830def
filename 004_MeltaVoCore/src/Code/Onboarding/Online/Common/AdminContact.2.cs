using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class AdminContact
    {
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Timestamp of the last update, in UTC.
        /// </summary>
        public long UpdatedOnTimestampUtc { get; set; }
    }
}
