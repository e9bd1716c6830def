namespace MeltaVo.Core.ViewModels.Network
{
    /// <summary>
    /// This enumeration specifies the different type of lookup data fetched from backend.
    /// </summary>
    public enum NetworkLookupDataType
    {
        /// <summary>
        /// Selects which backend lookup list to fetch; implicit values follow declaration order.
        /// </summary>
        Disciplines,
        OfferToNetwork,
        ExpectFromNetwork
    }
}
