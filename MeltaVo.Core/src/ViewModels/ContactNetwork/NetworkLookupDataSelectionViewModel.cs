/*
 * Lets the user pick entries from one list of network lookup data and returns the picks when the
 * screen is left. Prepare deserializes the navigation info, copies its full list and earlier picks
 * into LookupData and SelectedData, and chooses the screen title and body texts by lookup type.
 * Each item click toggles the item in SelectedData by Code and sends a checkbox analytics event.
 * On back navigation the final SelectedData is written to temporary storage under
 * SelectionStorageKey and published as a message, and then the base back navigation runs. Nothing
 * is stored or published unless Prepare received navigation info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.Network;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Network;

namespace MeltaVo.Core.ViewModels.ContactNetwork
{
    /// <summary>
    /// This Viewmodel will be used for selecting disciplines, expectations to the network and things to offer to the network
    /// </summary>
    [AllowedUserRole(UserRole.Employee)]
    public class NetworkLookupDataSelectionViewModel : BaseViewModel, IMvxViewModel<string>
    {
        /// <summary>
        /// Filled in by MvvmCross property injection; ExecuteBackCommand uses it to hand the
        /// selection to whatever screen reads SelectionStorageKey.
        /// </summary>
        [MvxInject]
        public ITemporaryDataService TemporaryDataService { get; set; }

        #region Analytics

        public const string AnalyticsComponentName = "networklookupdataselection";

        /// <summary>
        /// These three public category names form the last segment of the analytics keys built in
        /// GetAnalyticsKeyBasedOnNetworkDataLookupType, one per lookup type.
        /// </summary>
        public const string AnalyticsCategoryNameDisciplines = "disciplines";
        public const string AnalyticsCategoryNameOfferToNetwork = "offertonetwork";
        public const string AnalyticsCategoryNameExpectFromNetwork = "expectfromnetwork";
        private const string AnalyticsControlTypeCheckbox = "checkbox";
        private const string AnalyticsActionTypeSelected = "selected";
        private const string AnalyticsActionTypeUnSelected = "unselected";
        private const string AnalyticsFunctionalityCheckboxOn = "checkboxon";
        private const string AnalyticsFunctionalityCheckboxOff = "checkboxoff";
        #endregion

        /// <summary>
        /// Storage key shared with readers of the temporary data service; ExecuteBackCommand
        /// overwrites the entry stored under it on every back navigation that has navigation info.
        /// </summary>
        public static readonly string SelectionStorageKey = "NetworkLookupDataSelection";

        private string _screenTitle;
        private MvxCommand<NetworkLookupData> _onItemClickCommand;
        private NetworkLookupDataType? _lookupType;
        private List<NetworkLookupData> _lookupData;

        /// <summary>
        /// Holds the current picks and is changed in place by OnItemClick, so those Add and Remove
        /// calls do not go through the setter and raise no property-changed notification for
        /// SelectedData.
        /// </summary>
        private List<NetworkLookupData> _selectedData;

        /// <summary>
        /// Set only by Prepare; when it stays null, ExecuteBackCommand neither stores nor publishes
        /// anything.
        /// </summary>
        private NetworkLookupDataNavigationInfo navigationObject;

        private string _bodyTitleText;
        private string _bodySubTitleText;

        /// <summary>
        /// A null string, or JSON that deserializes to null, leaves every field unset, including
        /// the screen title and body texts.
        /// </summary>
        public void Prepare(string serializedNavigationInfo)
        {
            if (serializedNavigationInfo != null)
            {
                // The navigation info arrives as a JSON string, so the converter resolved here
                // must be able to read what the caller serialized.
                navigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().DeserializeObject<NetworkLookupDataNavigationInfo>(serializedNavigationInfo);
                if (navigationObject != null)
                {
                    LookupData = navigationObject.LookupData;
                    // Missing earlier picks become an empty list, so OnItemClick can add to and
                    // remove from SelectedData without a null check.
                    SelectedData = navigationObject.SelectedData ?? new List<NetworkLookupData>();
                    _lookupType = navigationObject.NetworkLookupDataType;
                    // The lookup type selects the translation keys; a value other than the three
                    // handled here leaves the title and body texts unset.
                    switch (navigationObject.NetworkLookupDataType)
                    {
                        case NetworkLookupDataType.Disciplines:
                            _screenTitle = Text.Get("network.lookupdataselection.screentitle.disciplines", TextType.Default);
                            BodyTitleText = DisciplinesTitle;
                            BodySubTitleText = DisciplinesSubTitle;
                            
                            
                            break;
                        case NetworkLookupDataType.OfferToNetwork:
                            _screenTitle = Text.Get("network.lookupdataselection.screentitle.offertonetwork", TextType.Default);
                            BodyTitleText = OfferToNetworkTitle;
                            BodySubTitleText = OfferToNetworkSubTitle;
                            break;
                        case NetworkLookupDataType.ExpectFromNetwork:
                            _screenTitle = Text.Get("network.lookupdataselection.screentitle.expectfromnetwork", TextType.Default);
                            BodyTitleText = ExpectFromNetworkTitle;
                            BodySubTitleText = ExpectFromNetworkSubTitle;

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Read-only and backed by the field Prepare sets, so it stays null until Prepare has seen
        /// a known lookup type.
        /// </summary>
        public override string ScreenTitle
        {
            get
            {
                return _screenTitle;
            }
        }
        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public List<NetworkLookupData> LookupData
        {
            get => _lookupData;
            set
            {
                _lookupData = value;
                RaisePropertyChanged(() => LookupData);
            }
        }

        public List<NetworkLookupData> SelectedData
        {
            get => _selectedData;
            set
            {
                _selectedData = value;
                RaisePropertyChanged(() => SelectedData);
            }
        }

        public string BodyTitleText
        {
            get => _bodyTitleText;
            set
            {
                _bodyTitleText = value;
                RaisePropertyChanged(() => BodyTitleText);
            }
        }

        public string BodySubTitleText
        {
            get => _bodySubTitleText;
            set
            {
                _bodySubTitleText = value;
                RaisePropertyChanged(() => BodySubTitleText);
            }
        }

        /// <summary>
        /// These six getters look up their translation on every read; Prepare copies one title and
        /// subtitle pair into the bindable body properties.
        /// </summary>
        public string DisciplinesTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.title.disciplines", TextType.Default);
            }
        }
        public string DisciplinesSubTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.subtitle.disciplines", TextType.Default);
            }
        }
        public string ExpectFromNetworkTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.title.expectfromnetwork", TextType.Default);
            }
        }
        public string ExpectFromNetworkSubTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.subtitle.expectfromnetwork", TextType.Default);
            }
        }
        public string OfferToNetworkTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.title.offertonetwork", TextType.Default);
            }
        }
        public string OfferToNetworkSubTitle
        {
            get
            {
                return Text.Get("network.lookupdataselection.subtitle.offertonetwork", TextType.Default);
            }
        }

        /// <summary>
        /// Order matters here: the selection is stored first, then published, and the base back
        /// navigation runs last, so listeners see the final picks before this screen closes.
        /// Without navigation info there is no selection to store or publish, and only the back
        /// navigation runs.
        /// </summary>
        protected override async Task ExecuteBackCommand()
        {
            if (navigationObject != null)
            {
                // Store the selections in temporary storage
                NetworkLookupDataSelection selection = new NetworkLookupDataSelection();
                selection.LookupType = navigationObject.NetworkLookupDataType;
                // A null selection is stored as an empty list, so readers of the stored entry
                // always get a list.
                selection.Selection = SelectedData ?? new List<NetworkLookupData>();
                await TemporaryDataService.StoreSelection(SelectionStorageKey, selection);

                // Deliver id's back wend subview is closed.
                var message = new NetworkLookupDataSelectionMessage(this, navigationObject.NetworkLookupDataType, SelectedData);
                // The message carries the lookup type, so a listener can tell which of the three
                // lists the selected items belong to.
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(message);
            }

            await base.ExecuteBackCommand();
        }

        /// <summary>
        /// The command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public IMvxCommand OnItemClickCommand
        {
            get
            {
                return _onItemClickCommand
                    ?? (_onItemClickCommand = new MvxCommand<NetworkLookupData>(OnItemClick));
            }
        }

        /// <summary>
        /// Toggles one item. When SelectedData already holds an entry with the same Code, that
        /// entry is removed and an unselected event is sent; otherwise the clicked item is added
        /// and a selected event is sent. A null item is ignored.
        /// </summary>
        private void OnItemClick(NetworkLookupData item)
        {
            string analyticsKey = string.Empty;
            if (item != null)
            {

                bool remove = false;
                // Iterating over a copy lets matching entries be removed from SelectedData inside
                // the loop without invalidating the enumerator; every entry whose Code matches is
                // removed, and each removal sends its own event.
                foreach (var e in SelectedData.ToList())
                {
                    // Items match by Code, not by reference, so an equal entry deserialized from
                    // the navigation info is still found.
                    if (e.Code == item.Code)
                    {
                        remove = true;
                        analyticsKey = GetAnalyticsKeyBasedOnNetworkDataLookupType(false);
                        AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                        {
                            { "override.label", item.Description }
                        });
                        SelectedData.Remove(e);
                    }
                }

                // Only when no entry matched is the item added, so a click never leaves two
                // entries with the same Code.
                if (!remove)
                {
                    analyticsKey = GetAnalyticsKeyBasedOnNetworkDataLookupType(true);
                    AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                    {
                        { "override.label", item.Description }
                    });
                    SelectedData.Add(item);
                }



            }
        }

        /// <summary>
        /// Joins five segments with dots: component, control type, on/off functionality, action and
        /// category. For example, selecting under Disciplines gives
        /// networklookupdataselection.checkbox.checkboxon.selected.disciplines, and unselecting
        /// under OfferToNetwork gives
        /// networklookupdataselection.checkbox.checkboxoff.unselected.offertonetwork.
        /// </summary>
        private string GetAnalyticsKeyBasedOnNetworkDataLookupType(bool selected)
        {
            string key = string.Empty;
            switch (navigationObject.NetworkLookupDataType)
            {
                case NetworkLookupDataType.Disciplines:
                    return key = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeCheckbox, selected ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff, selected ? AnalyticsActionTypeSelected : AnalyticsActionTypeUnSelected, AnalyticsCategoryNameDisciplines });
                    
                case NetworkLookupDataType.OfferToNetwork:
                    return key = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeCheckbox, selected ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff, selected ? AnalyticsActionTypeSelected : AnalyticsActionTypeUnSelected, AnalyticsCategoryNameOfferToNetwork });

                case NetworkLookupDataType.ExpectFromNetwork:
                    return key = string.Join(".", new string[] { AnalyticsComponentName, AnalyticsControlTypeCheckbox, selected ? AnalyticsFunctionalityCheckboxOn : AnalyticsFunctionalityCheckboxOff, selected ? AnalyticsActionTypeSelected : AnalyticsActionTypeUnSelected, AnalyticsCategoryNameExpectFromNetwork });
                // A lookup type outside the three handled cases yields an empty key, and
                // OnItemClick still sends it.
                default:
                    return key;
            }
        }
    }
}
