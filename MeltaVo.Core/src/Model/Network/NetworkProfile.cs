/*
 * Holds an editable network profile: contact fields, three lookup lists and localized labels for
 * the profile form. Every setter of the contact fields and lists raises OnProfileUpdate, so
 * listeners refresh after any replacement. Label and placeholder text come from the text service
 * resolved at construction. The GetShow* properties decide from list contents which preference
 * sections have data.
 */
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaVo.Core.Model.Network
{
    public class NetworkProfile : NetworkContact
    {
        /// <summary>
        /// Resolved in the constructor; every label and placeholder getter reads it, so replacing
        /// it changes all those texts.
        /// </summary>
        public ITextService Text { get; set; }

        /// <summary>
        /// The lists start empty rather than null, so the GetShow* checks work before any
        /// assignment.
        /// </summary>
        private List<NetworkLookupData> _disciplines = new List<NetworkLookupData>();
        private List<NetworkLookupData> _offerToNetwork = new List<NetworkLookupData>();
        private List<NetworkLookupData> _expectFromNetwork = new List<NetworkLookupData>();

        public NetworkProfile()
        {
            Text = DependencyUtils.Resolve<ITextService>();
        }

        /// <summary>
        /// The string fields start as empty strings, not null.
        /// </summary>
        private string _mobile = string.Empty;
        public string Mobile
        {
            get { return _mobile; }
            // Raises the update event on every assignment, even when the new value equals the old
            // one.
            set
            {
                _mobile = value;
                RaiseProfileUpdated();
            }
        }

        private string _linkedin = string.Empty;
        public string LinkedIn
        {
            get { return _linkedin; }
            set
            {
                _linkedin = value;
                RaiseProfileUpdated();
            }
        }

        private string _email = string.Empty;
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaiseProfileUpdated();
            }
        }

        private string _description = string.Empty;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaiseProfileUpdated();
            }
        }

        public List<NetworkLookupData> Disciplines
        {
            get => _disciplines;
            // Only replacing the list raises the event; adding to or removing from the current
            // list raises nothing.
            set
            {
                _disciplines = value;
                RaiseProfileUpdated();
            }
        }

        public List<NetworkLookupData> OfferToNetwork
        {
            get => _offerToNetwork;
            set
            {
                _offerToNetwork = value;
                RaiseProfileUpdated();
            }
        }

        public List<NetworkLookupData> ExpectFromNetwork
        {
            get => _expectFromNetwork;
            set
            {
                _expectFromNetwork = value;
                RaiseProfileUpdated();
            }
        }

        /// <summary>
        /// Raised after the backing field changes, so handlers read the new value.
        /// </summary>
        public event EventHandler<NetworkProfileDataChangedEventArgs> OnProfileUpdate;

        private void RaiseProfileUpdated()
        {
            // Each raise creates new empty event args; handlers learn only that something changed,
            // not which field.
            OnProfileUpdate?.Invoke(this, new NetworkProfileDataChangedEventArgs());
        }

        /// <summary>
        /// Auto properties with no initial value, so both are null until set; assigning them raises
        /// no update event.
        /// </summary>
        public List<string> WorkExperienceCurrent { get; set; }
        public List<string> WorkExperiencePast { get; set; }

        /// <summary>
        /// Each read looks the text up again through the service, so the text follows any change in
        /// the service's result.
        /// </summary>
        public string FunctionLabelText { get { return Text.Get($"network.profile.networkprofile.function.label", TextType.Default); } }
        public string MobileLabelText { get { return Text.Get($"network.profile.networkprofile.mobile.label", TextType.Default); } }
        public string EmailLabelText { get { return Text.Get($"network.profile.networkprofile.email.label", TextType.Default); } }
        public string LinkedinLabelText { get { return Text.Get($"network.profile.networkprofile.linkedin.label", TextType.Default); } }
        public string DescriptionLabelText { get { return Text.Get($"network.profile.networkprofile.description.label", TextType.Default); } }

        public string FunctionPlaceholderText { get { return Text.Get($"network.profile.networkprofile.function.placeholder", TextType.Default); } }
        public string MobilePlaceholderText { get { return Text.Get($"network.profile.networkprofile.mobile.placeholder", TextType.Default); } }
        public string EmailPlaceholderText { get { return Text.Get($"network.profile.networkprofile.email.placeholder", TextType.Default); } }
        public string LinkedinPlaceholderText { get { return Text.Get($"network.profile.networkprofile.linkedin.placeholder", TextType.Default); } }
        public string DescriptionPlaceholderText { get { return Text.Get($"network.profile.networkprofile.description.placeholder", TextType.Default); } }

        /// <summary>
        /// True when at least one of the three lists has an item. A list set to null makes Any
        /// throw.
        /// </summary>
        public bool GetShowPreferenceState
        {
            get
            {
                var input = new List<List<NetworkLookupData>>() { Disciplines, OfferToNetwork, ExpectFromNetwork };
                var result = input.Any(list => list.Any());

                if (result)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when at least one discipline is present.
        /// </summary>
        public bool GetShowDisciplineNetworkState
        {
            get
            {
                if (Disciplines.Any())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when the offer list has at least one item.
        /// </summary>
        public bool GetShowOfferToNetworkState
        {
            get
            {
                if (OfferToNetwork.Any())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// True when the expect list has at least one item.
        /// </summary>
        public bool GetShowExpectFromNetworkState
        {
            get
            {
                if (ExpectFromNetwork.Any())
                    return true;

                return false;
            }
        }

    }

    /// <summary>
    /// Carries no data; shared by the update events of both profile classes.
    /// </summary>
    public class NetworkProfileDataChangedEventArgs : EventArgs { }
}
