/*
 * Support request with language, platform, reply flow id, reply type, shortcut name and a list of
 * biometric types. Each biometric type is wrapped as an object that holds one value string.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class SupportRequest
    {
        public string? languageType { get; set; }
        public string? platformType { get; set; }
        public int replyFlowId { get; set; }
        public string? replyType { get; set; }
        public string? shortcutName { get; set; }
        public List<BiometricTypeJson>? biometricTypes { get; set; }
    }

    public class BiometricTypeJson
    {
        public string? value { get; set; }
    }
}
