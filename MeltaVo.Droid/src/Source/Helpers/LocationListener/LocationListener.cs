/*
 * Gets the device's position and turns it into a street address, which subscribers receive through
 * AddressChanged. GetLocation keeps a cached last-known fix if an enabled provider has one and
 * reverse-geocodes it at once. It also asks each provider for a single fresh update. When a fresh
 * fix arrives, OnLocationChanged replaces the stored location, geocodes again and stops listening.
 * Both paths share _currentLocation and geocode on a background task. AddressChanged can therefore
 * fire twice, and it is raised off the calling thread.
 */
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Source.Helpers.LocationListener
{
	public class AddressEventArgs : EventArgs
	{
		public AddressEventArgs(Address address)
		{
			Address = address;
		}

		public Address Address { get; private set; }
	}

	public class LocationListener : Java.Lang.Object, Android.Locations.ILocationListener
	{
		public event EventHandler<AddressEventArgs> AddressChanged;

		private Location _currentLocation;
		private Context _context;
		private LocationManager _locationManager;
		private ITextService _textService;

		public LocationListener(Context context)
		{
			_context = context;
			_textService = DependencyUtils.Resolve<ITextService>();
		}

		public void GetLocation()
		{
			var criteria = new Criteria();
			criteria.Accuracy = Accuracy.NoRequirement;

			_locationManager = _context.GetSystemService(Context.LocationService) as LocationManager;

			if (_locationManager != null)
			{
				var providerListAll = _locationManager.GetProviders(true);

				// Later providers overwrite earlier ones, so the cached fix kept comes from the
				// last provider in the list that has one.
				foreach (var providerName in providerListAll)
				{
					var lastKnownLocation = _locationManager.GetLastKnownLocation(providerName);

					if (lastKnownLocation != null)
					{
						_currentLocation = lastKnownLocation;
					}

					_locationManager.RequestSingleUpdate(providerName, this, null);
				}

				if (_currentLocation != null)
				{
					Task.Run(async () => await UpdateLocationFieldWithCurrentLocation());
				}

				// The warning shows only when the passive provider is the sole enabled provider
				// and no cached fix was found. The passive provider only relays fixes requested by
				// others.
				if (providerListAll.Count == 1 && _currentLocation == null && providerListAll.Any(x => x == LocationManager.PassiveProvider))
				{
					DependencyUtils.Resolve<IAppInteraction>()?.PopTextLong(_textService.Get($"locationservices_disablestatus_message"), false);
				}
			}
		}

		private void RaiseAddressChanged(Address address)
		{
			AddressChanged?.Invoke(this, new AddressEventArgs(address));
		}

		public void OnLocationChanged(Location location)
		{
			if (location == null)
			{
				return;
			}

			_currentLocation = location;

			Task.Run(async () => await UpdateLocationFieldWithCurrentLocation());

			// One fix is enough, so every request registered for this listener is cancelled.
			_locationManager.RemoveUpdates(this);
		}

		async Task UpdateLocationFieldWithCurrentLocation()
		{
			var geocoder = new Geocoder(_context);

			// At most one address is requested. An empty result raises no event.
			IList<Address> addressList = await geocoder.GetFromLocationAsync(_currentLocation.Latitude, _currentLocation.Longitude, 1);
			Address firstAdress = addressList.FirstOrDefault();

			if (firstAdress != null)
			{
				RaiseAddressChanged(firstAdress);
			}
		}

		public void OnProviderDisabled(string provider) { }

		public void OnProviderEnabled(string provider) { }

		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras) { }
	}
}
