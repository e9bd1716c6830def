/*
 * Holds the three network lookup lists beside a profile reference and raises OnProfileDataUpdate
 * whenever a list is replaced. This class fires its own event; changing these lists does not raise
 * the profile's update event.
 */
using System;
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Network
{
    public class ProfileData
    {
        /// <summary>
        /// Plain property; assigning a profile raises no event here.
        /// </summary>
        public NetworkProfile Profile { get; set; }

        /// <summary>
        /// Starts empty, like the other two lists, so readers never get null unless null is
        /// assigned.
        /// </summary>
        private List<NetworkLookupData> _disciplines = new List<NetworkLookupData>();
        public List<NetworkLookupData> Disciplines
        {
            get
            {
                return _disciplines;
            }

            // Raises the update event on replacement only; changes made inside the current list
            // raise nothing.
            set
            {
                _disciplines = value;
                RaiseProfileDataUpdated();
            }
        }

        private List<NetworkLookupData> _offerToNetwork = new List<NetworkLookupData>();
        public List<NetworkLookupData> OfferToNetwork
        {
            get
            {
                return _offerToNetwork;
            }

            set
            {
                _offerToNetwork = value;
                RaiseProfileDataUpdated();
            }
        }

        private List<NetworkLookupData> _expectFromNetwork = new List<NetworkLookupData>();
        public List<NetworkLookupData> ExpectFromNetwork
        {
            get
            {
                return _expectFromNetwork;
            }

            set
            {
                _expectFromNetwork = value;
                RaiseProfileDataUpdated();
            }
        }

        /// <summary>
        /// Separate from NetworkProfile.OnProfileUpdate, although both use the same event args
        /// type.
        /// </summary>
        public event EventHandler<NetworkProfileDataChangedEventArgs> OnProfileDataUpdate;

        private void RaiseProfileDataUpdated()
        {
            OnProfileDataUpdate?.Invoke(this, new NetworkProfileDataChangedEventArgs());
        }
    }
}
