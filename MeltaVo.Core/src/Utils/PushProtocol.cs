/*
 * Maps a platform name to its push protocol name: "ios" becomes "apns" and "android" becomes
 * "gcm". Each static property builds a new instance on every read.
 */
namespace MeltaVo.Core.Utils
{
    public class PushProtocol
    {
        private const string PlatformNameIos = "ios";
        private const string PlatformNameAndroid = "android";

        private const string PushProtocolIos = "apns";
        private const string PushProtocolAndroid = "gcm";

        public string Name { get; set; }

        /// <summary>
        /// The constructor is private, so instances come only from GCM, APNS or ByPlatform.
        /// </summary>
        private PushProtocol(string value)
        {
            Name = value;
        }

        public static PushProtocol GCM => new(PushProtocolAndroid);

        public static PushProtocol APNS => new(PushProtocolIos);

        public static PushProtocol ByPlatform(string platform)
        {
            // Matching ignores case through ToLowerInvariant. Any other name returns null, and a
            // null platform throws on the ToLowerInvariant call.
            switch (platform.ToLowerInvariant())
            {
                case PlatformNameIos:
                    return APNS;
                case PlatformNameAndroid:
                    return GCM;
                default:
                    return null;
            }
        }
    }
}
