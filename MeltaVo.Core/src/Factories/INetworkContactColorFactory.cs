namespace MeltaVo.Core.Factories
{
    public interface INetworkContactColorFactory
    {
        /// <summary>
        /// A colour for a new contact avatar, as "#RRGGBB".
        /// </summary>
        string LoadRandomHexColorCode();
    }
}
