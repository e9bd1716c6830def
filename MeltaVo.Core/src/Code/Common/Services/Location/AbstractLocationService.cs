/*
 * Resolves the device's current city. GetCityAsync requests when-in-use location permission, then
 * shows the subclass's blocking loader. It calls GetAddressAsync and turns any non-success status
 * into a toast. GetAddressAsync tries the last known position before a fresh fix, reverse-geocodes
 * it, and maps every exception to a LocationStatusEnum value instead of throwing. The
 * BlockingLoader field is shared between GetCityAsync and the show and hide helpers.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Location.Model;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Enums;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.ApplicationModel;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.ReverseGeolocating;

namespace MeltaVo.Core.Code.Common.Services.Location
{
	public abstract class AbstractLocationService : ILocationService
	{
        private readonly ITextService _textService;
        private readonly IScreenTracker _screenTracker;
        private readonly IAppToastService _toastService;
        private readonly IReverseGeolocatingService _reverseGeolocatingService;
        private readonly IPermissionsService _permissionsService;

        /// <summary>
        /// Replaced on every GetCityAsync call once permission is granted. While it is null,
        /// showing and hiding the loader do nothing.
        /// </summary>
        protected IBlockingLoader BlockingLoader = null;

        /// <summary>
        /// Formatted anew on each access, so these texts always come from the current text service.
        /// </summary>
        private string _errorNoPermissionText => _textService.Format(Messages.Messages.service_location_nopermission_message, TextType.Default);
        private string _errorLocationDisabledText => _textService.Format(Messages.Messages.service_location_disabled_message, TextType.Default);

        //Enable location services
        private string _locationPermissionButtonText => _textService.Format(Messages.Messages.service_location_askforpermissions_enablebutton_text, TextType.Default);
        private string _locationPermissionTitleText => _textService.Format(Messages.Messages.service_location_nopermissions_title, TextType.Default);
        /// <summary>
        /// The app name is formatted first and passed in as an argument to the permission message.
        /// </summary>
        private string _locationPermissionMessagetext => _textService.Format(Messages.Messages.service_location_askforpermissions_message, TextType.Default, _textService.Format(Messages.Messages.main_app_name, TextType.Default));

        public AbstractLocationService()
        {
            _textService = DependencyUtils.Resolve<ITextService>();
            _toastService = DependencyUtils.Resolve<IAppToastService>();
            _screenTracker = DependencyUtils.Resolve<IScreenTracker>();
            _reverseGeolocatingService = DependencyUtils.Resolve<IReverseGeolocatingService>();
            _permissionsService = DependencyUtils.Resolve<IPermissionsService>();
        }

        public async Task<string> GetCityAsync()
        {
            try
            {
                AppPermissionStatus permissionResult = await _permissionsService.RequestPermissionAsync(
                    AppPermission.LocationWhenInUse,
                    _locationPermissionTitleText, 
                    _locationPermissionMessagetext, 
                    _locationPermissionButtonText,
                    false);

                // Every status other than Granted, including Aborted, ends the call with null.
                // Only some of these statuses show a toast.
                if (permissionResult != AppPermissionStatus.Granted)
                {
                    HandlePermissionStatusError(permissionResult);
                    return null;
                }

                // Fetched only after permission is settled, so no loader covers the permission
                // prompt.
                BlockingLoader = GetBlockingLoader();
                await ShowFullBlockingLoader();

                LocationServiceResult locationResult = await GetAddressAsync();

                // Hidden before the status is checked, so the loader clears on both success and
                // failure. The catch block hides it again for exceptions.
                await HideFullBlockingLoader();

                // For example, a Disabled status shows the location-disabled toast and returns
                // null.
                if (locationResult.Status != LocationStatusEnum.Success)
				{
					HandleLocationStatusError(locationResult.Status);

					return null;
				}

                // The city comes straight from the reverse-geocoded address and may itself be
                // null.
                return locationResult.Address.City;
			}
			catch (Exception ex)
			{
				LogTrace.TaggedTrace(nameof(AbstractLocationService), "Get cities error", ex);

				await HideFullBlockingLoader();
                _toastService?.ShowToastForGeneralError(null, "GetCityAsync");
                return null;
			}
        }        

        /// <summary>
        /// Never throws: every exception becomes a status. Address is set only when Status is
        /// Success and is null otherwise.
        /// </summary>
        public async Task<LocationServiceResult> GetAddressAsync()
        {
            LocationServiceResult result = new LocationServiceResult();
            try
			{
                global::Microsoft.Maui.Devices.Sensors.Location location = await Geolocation.GetLastKnownLocationAsync();

                if (location == null)
                {
                    // Fallback fix at medium accuracy, limited to 5 seconds, used only when no
                    // cached position exists.
                    GeolocationRequest request = new GeolocationRequest(GeolocationAccuracy.Medium)
                    {
                        Timeout = TimeSpan.FromSeconds(5)
                    };
                    location = await Geolocation.GetLocationAsync(request);  
                }

                if (location == null)
                {
                    result.Status = LocationStatusEnum.Error;
                    return result;
                }

                // A null address from the reverse-geocoding service counts as Error, just like a
                // missing position.
                ReverseGeolocatedAddress address = await _reverseGeolocatingService.GetAddressForCoordinates(location.Latitude, location.Longitude);

                if (address == null)
                {
                    result.Status = LocationStatusEnum.Error;
                    return result;
                }

                result.Status = LocationStatusEnum.Success;
                result.Address = MapFromReverseGeolocatedAddress(address);

                return result;
            }
            catch (FeatureNotSupportedException)
            {
                // Unsupported hardware is reported as Error. A disabled feature is reported as
                // Disabled, a permission failure as Denied, and anything else as Error.
                result.Status = LocationStatusEnum.Error;
                return result;
            }
            catch (FeatureNotEnabledException)
            {
                result.Status = LocationStatusEnum.Disabled;
                return result;
            }
            catch (PermissionException)
            {
                result.Status = LocationStatusEnum.Denied;
                return result;
            }
            catch (Exception)
            {
                result.Status = LocationStatusEnum.Error;
                return result;
            }            
        }

        private Address MapFromReverseGeolocatedAddress(ReverseGeolocatedAddress reverseGeolocatedAddress)
        {
            // Copies field by field. ZipCode is not copied, so it stays null on every address
            // built here.
            Address address = new Address
            {
                StreetHouseNumber = reverseGeolocatedAddress.StreetHouseNumber,
                City = reverseGeolocatedAddress.City,
                Country = reverseGeolocatedAddress.Country,
                CountryAbbreviation = reverseGeolocatedAddress.CountryAbbreviation,
                Province = reverseGeolocatedAddress.Province,
                Latitude = reverseGeolocatedAddress.Latitude,
                Longitude = reverseGeolocatedAddress.Longitude
            };

            return address;
        }
        #region Error handling

        private void HandleLocationStatusError(LocationStatusEnum error)
        {
            // Success and Aborted show nothing. Denied and Disabled each get their own message,
            // and Error or any other value gets the general error toast.
            switch (error)
            {
                case LocationStatusEnum.Success:
                    break;
                case LocationStatusEnum.Denied:
                    _toastService?.ShowToast(_errorNoPermissionText, _screenTracker.CurrentViewModelAnalyticsComponentName(), ToastState.Error, ToastDuration.Default, "HandleLocationStatusError");
                    break;
                case LocationStatusEnum.Disabled:
                    _toastService?.ShowToast(_errorLocationDisabledText, _screenTracker.CurrentViewModelAnalyticsComponentName(), ToastState.Error, ToastDuration.Default, "HandleLocationStatusError");
                    break;
                case LocationStatusEnum.Aborted:
                    break;
                case LocationStatusEnum.Error:
                default:
                    _toastService?.ShowToastForGeneralError(null, "HandleLocationStatusError");
                    break;
            }
        }
        private void HandlePermissionStatusError(AppPermissionStatus error)
        {
            // Denied and Restricted share the no-permission message. Unknown, Error and any other
            // value fall through to the general error toast.
            switch (error)
            {
                case AppPermissionStatus.Granted:
                    break;
                case AppPermissionStatus.Denied:
                case AppPermissionStatus.Restricted:
                    _toastService?.ShowToast(_errorNoPermissionText, _screenTracker.CurrentViewModelAnalyticsComponentName(), ToastState.Error, ToastDuration.Default, "HandlePermissionStatusError");
                    break;
                case AppPermissionStatus.Disabled:
                    _toastService?.ShowToast(_errorLocationDisabledText, _screenTracker.CurrentViewModelAnalyticsComponentName(), ToastState.Error, ToastDuration.Default, "HandlePermissionStatusError");
                    break;
                case AppPermissionStatus.Aborted:
                    break;
                case AppPermissionStatus.Unknown:
                case AppPermissionStatus.Error:
                default:
                    _toastService?.ShowToastForGeneralError(null, "HandlePermissionStatusError");
                    break;
            }
        }
        #endregion Error handling

        /// <summary>
        /// Synchronous: it only flips the loader's Active flag and returns an already completed
        /// task.
        /// </summary>
        private Task ShowFullBlockingLoader()
        {
            if (BlockingLoader != null)
            {
                BlockingLoader.Active = true;
            }
            return Task.CompletedTask;
        }

        private Task HideFullBlockingLoader()
        {
            if (BlockingLoader != null)
            {
                BlockingLoader.Active = false;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each subclass supplies the loader used during the address lookup. Returning null skips
        /// the loader.
        /// </summary>
        protected abstract IBlockingLoader GetBlockingLoader();
    }
}
