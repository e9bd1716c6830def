/*
 * Carries a lookup data type and the list of selected lookup items through the MvvmCross
 * messenger, tagged with the sender, so that subscribers can react to a lookup selection.
 */
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.ViewModels.Network;
using System.Collections.Generic;

namespace MeltaVo.Core.SubViewModels.Network
{
    public class NetworkLookupDataSelectionMessage : MvvmCross.Plugin.Messenger.MvxMessage
    {
        /// <summary>
        /// The list reference is stored as passed, so the sender and every subscriber share one
        /// list instance. Both properties stay settable after construction.
        /// </summary>
        public NetworkLookupDataSelectionMessage(object sender, NetworkLookupDataType type, List<NetworkLookupData> item)
        : base(sender)
        {
            this.NetworkLookupDataType = type;
            this.SelectedItems = item;
        }

        public NetworkLookupDataType NetworkLookupDataType
        {
            get;
            set;
        }

        public List<NetworkLookupData> SelectedItems
        {
            get;
            set;
        }
    }
}
