/*
 * Code and description pair for lookup choices, with a helper that tests whether an item is
 * selected by its code.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Network
{
    public class NetworkLookupData
    {
        public string Code { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Matches on Code only and ignores Description. A null item gives false, and the list must
        /// not be null.
        /// </summary>
        public static bool IsItemSelected(NetworkLookupData item, List<NetworkLookupData> list)
        {
            if (item != null)
            {
                foreach (NetworkLookupData networkLookupData in list)
                {
                    if (networkLookupData.Code == item.Code)
                    {
                        return true;
                    }
                }
                return false;
            }

            return false;
        }
    }
}
