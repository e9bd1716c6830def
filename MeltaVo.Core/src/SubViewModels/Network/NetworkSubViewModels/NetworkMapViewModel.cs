/*
 * Drives a network map: it loads company locations from the network contact service, exposes them
 * for binding, and sends analytics when a pin or a company item is tapped. ReloadDataCommand runs
 * the load, toggling IsLoading and the overlay loader together. Each assignment to
 * CompaniesLocations raises both a property change and OnCompaniesLocationsChanged, so views can
 * redraw the map. ShowCompanyDetailsCommmand serializes the chosen company to JSON and navigates
 * to the details view model with that string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Network;

namespace MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels
{
    public class NetworkMapViewModel : BaseSubViewModel
    {
        /// <summary>
        /// Analytics keys join component, control type, functionality and action with dots, e.g.
        /// "networkmap.pin.selectcompany.click".
        /// </summary>
        public const string AnalyticsComponentName = "networkmap";
        private const string AnalyticsActionType = "click";
        private const string AnalyticsControlTypePin = "pin";
        private const string AnalyticsControlTypeItem = "item";
        private const string AnalyticsFunctionalitySelectCompany = "selectcompany";
        private const string AnalyticsFunctionalityViewCompany = "viewcompany";

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public event EventHandler OnCompaniesLocationsChanged;

        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        private List<CompanyLocation> mCompaniesLocations;

        public List<CompanyLocation> CompaniesLocations
        {
            get => mCompaniesLocations;
            // Every assignment notifies, even with the same list. Changing the list in place
            // raises nothing, so a new list must be assigned for views to refresh.
            set
            {
                mCompaniesLocations = value;
                RaisePropertyChanged(() => CompaniesLocations);
                RaiseOnCompaniesLocationsChanged();
            }
        }

        /// <summary>
        /// A new tuple is built on every read, always with the same two fixed values.
        /// </summary>
        public Tuple<double, double> DefaultLocation => new Tuple<double, double>(52.323378, 4.953120);

        private bool _IsLoading;
        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                _IsLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        private List<Company> _companies;
        public List<Company> Companies
        {
            get => _companies;
            set
            {
                _companies = value;
                RaisePropertyChanged(() => Companies);
            }
        }

        private MvxCommand _reloadDataCommand;
        /// <summary>
        /// Created once and cached. Because the async lambda sits inside a plain MvxCommand,
        /// Execute returns while the load is still running.
        /// </summary>
        public IMvxCommand ReloadDataCommand
            => _reloadDataCommand ?? (_reloadDataCommand = new MvxCommand(async () => await ExecuteReloadDataCommand()));

        private IMvxAsyncCommand<Company> _showCompanyDetailsCommmand;
        public IMvxAsyncCommand<Company> ShowCompanyDetailsCommmand
            => _showCompanyDetailsCommmand ?? (_showCompanyDetailsCommmand = new MvxAsyncCommand<Company>(ExecuteShowCompanyDetailsCommmand));

        private MvxCommand<CompanyLocation> _registerLocationSelectedCommand;
        public IMvxCommand RegisterLocationSelectedCommand =>
            _registerLocationSelectedCommand ?? (_registerLocationSelectedCommand = new MvxCommand<CompanyLocation>(RegisterLocationSelected));

        /// <summary>
        /// A null selection sends nothing. The label is the number of companies at the location:
        /// three companies give "3", and a null Companies list gives "0".
        /// </summary>
        private void RegisterLocationSelected(CompanyLocation selectedLocation)
        {
            if (selectedLocation != null)
            {
                var gaLabel = (selectedLocation?.Companies?.Count ?? 0).ToString() ?? "";
                var analyticsKey = String.Join(".", AnalyticsComponentName, AnalyticsControlTypePin, AnalyticsFunctionalitySelectCompany, AnalyticsActionType);
                AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                {
                    {"override.label", gaLabel}
                });
            }
        }

        private async Task ExecuteReloadDataCommand()
        {
            IsLoading = true;
            LoadingManager.ShowOverlayLoader();
            // Both callbacks clear IsLoading and hide the overlay, so the loader ends on success
            // or failure. Locations are replaced only when data is non-null and the user is signed
            // in; otherwise the previous list stays.
            await NetworkContactService.GetNetwork(networkdata =>
            {
                IsLoading = false;

                if (networkdata != null && networkdata.IsSignedIn)
                {
                    CompaniesLocations = networkdata.Locations;
                }

                LoadingManager.HideOverlayLoader();
                return Task.CompletedTask;
            }, async status =>
            {
                IsLoading = false;
                LoadingManager.HideOverlayLoader();
                await HandleErrorServiceResponse(status);

            });
        }

        private void RaiseOnCompaniesLocationsChanged()
        {
            // EventArgs is passed as null, so handlers must not read it.
            OnCompaniesLocationsChanged?.Invoke(this, null);
        }

        private async Task ExecuteShowCompanyDetailsCommmand(Company company)
        {
            // A null company still sends the event, with a label built from two zero amounts.
            var gaLabel = company == null
                ? NetworkCompanyDetailsViewModel.BuildAnalyticsAmountsLabel(0, 0)
                : NetworkCompanyDetailsViewModel.BuildAnalyticsAmountsLabel(company.CurrentWorking, company.WorkingHasBeenWorking);

            var analyticsKey = String.Join(".", AnalyticsComponentName, AnalyticsControlTypeItem, AnalyticsFunctionalityViewCompany, AnalyticsActionType);
            AnalyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
            {
                {"override.label", gaLabel}
            });
            
            // The navigation parameter is a string, so the company travels as JSON and the details
            // view model must deserialize it.
            string navigationObject = DependencyUtils.Resolve<MvvmCross.Base.IMvxJsonConverter>()
                .SerializeObject(company);

            await MvxNavigationService.Navigate<NetworkCompanyDetailsViewModel, string>(navigationObject);
        }
    }
}
