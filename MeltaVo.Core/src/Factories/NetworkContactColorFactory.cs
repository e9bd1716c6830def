/*
 * Picks one of five brand colours at random and formats its red, green and blue bytes as a hex
 * colour string.
 */
using System.Drawing;
using MeltaVo.Core.Services;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Core.Factories
{
    /// <summary>
    /// Picks contact avatar colours at random from the brand colours.
    /// </summary>
    public class NetworkContactColorFactory : INetworkContactColorFactory
    {
        /// <summary>
        /// One generator shared by all instances; System.Random is not thread-safe, so each use
        /// locks on it.
        /// </summary>
        private static readonly Random Random = new Random();

        private readonly IEnvironmentService _environmentService;

        public NetworkContactColorFactory(IEnvironmentService environmentService)
        {
            _environmentService = environmentService;
        }

        public string LoadRandomHexColorCode()
        {
            Color[] colors = { SolneriaColors.BrandPrimary, SolneriaColors.BrandSecondary, SolneriaColors.BrandQuaternary, SolneriaColors.BrandQuinary, SolneriaColors.BrandSenary };

            Color color;
            lock (Random)
            {
                color = colors[Random.Next(colors.Length)];
            }
            // X2 gives two uppercase hex digits per channel, so R 10, G 200, B 255 becomes
            // "#0AC8FF"; alpha is dropped.
            return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
        }
    }
}
