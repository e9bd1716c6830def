/*
 * Shows company locations on a Google map with marker clustering, plus a horizontal card list of
 * the companies at a tapped location. OnCreateView finds the views, subscribes to the view model's
 * OnCompaniesLocationsChanged event, restores the saved map state and selected location, and
 * requests the map. OnMapReady builds the ClusterManager and replays the change handler. That
 * handler rebuilds all cluster items and, if no map state was restored, moves the camera to a
 * starting point. Tapping an item slides the details panel up and loads that location's companies
 * into the view model; tapping the map slides it back down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Extensions;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Base.GoogleMaps.Clustering;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Fragments.Network.TabFragments.Adapters.Companies;
using MeltaVo.Droid.Source.Fragments.Network.TabFragments.ClusterMap;
using MeltaVo.Droid.Source.Fragments.TouchableMap;
using MeltaVo.Droid.Source.Utilities;
using Com.Google.Maps.Android.Clustering;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments
{
    [Android.Runtime.Register("meltavo.droid.source.fragments.network.tabfragments.NetworkMapFragment")]
    public class NetworkMapFragment : MvxBaseFragment<NetworkMapViewModel>, IOnMapReadyCallback, ClusterManager.IOnClusterClickListener, ClusterManager.IOnClusterItemClickListener
    {
        /// <summary>
        /// Saved-state keys: the selected location is stored as a JSON string and the MapView state
        /// as a nested Bundle.
        /// </summary>
        private const string KeySelectedCompanyLocation = "SelectedCompanyLocation";
        private const string KeyMapState = "mapState";

        //Compare company coordinates with this precision when searching for specific CompanyLocation
        private const double Epsilon = 0.0000001;

        private MapView _mapView;
        private GoogleMap _googleMap;
        private CompanyDetailRecyclerAdapter _companyDetailRecyclerAdapter;
        private RecyclerView _recyclerView;
        private FrameLayout _networkMapFrameLayoutWrapper;
        private LinearLayoutManager _layoutManager;
        private LinearLayout _companyDetailsWrapper;
        /// <summary>
        /// True from OnCreateView until the first layout pass in which the details wrapper has a
        /// nonzero height; the layout handler does its setup only while this is set.
        /// </summary>
        private bool firstLayoutChanged;
        /// <summary>
        /// Created by AddClusterItems on the first item and nulled on teardown; it stays null when
        /// every location is null or the list is empty.
        /// </summary>
        private List<NetworkCompanyLocationClusterItem> _clusterList;
        private readonly IMvxJsonConverter _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
        /// <summary>
        /// Marker options built in SetupMapClustering, handed to the renderer and stored on each
        /// cluster item.
        /// </summary>
        private MarkerOptions _cluster;
        private ClusterManager _clusterManager;
        private CompanyLocation _selectedCompanyLocation;
        /// <summary>
        /// Non-null means map state was saved or restored, which skips the initial camera move in
        /// OnCompaniesLocationsChanged.
        /// </summary>
        private Bundle _mapState;

        public override int LayoutResource => Resource.Layout.frag_networkmap_layout;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Set before base.OnCreateView, so each new view runs the first-pass layout setup
            // again.
            firstLayoutChanged = true;
            base.OnCreateView(inflater, container, savedInstanceState);

            //Retrieve map views
            _mapView = RootView.FindViewById<MapView>(Resource.Id.map);
            _recyclerView = RootView.FindViewById<RecyclerView>(Resource.Id.frag_networkmap_list_companies);
            _companyDetailsWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.frag_networkmap_company_details_wrapper);         
            _networkMapFrameLayoutWrapper = RootView.FindViewById<FrameLayout>(Resource.Id.frag_networkmap_framelayout_wrapper);

            //Initialize company recycler view with data
            _companyDetailRecyclerAdapter = new CompanyDetailRecyclerAdapter(Context, ViewModel.ShowCompanyDetailsCommmand);
            _recyclerView.SetAdapter(_companyDetailRecyclerAdapter);

            AddCompanyListTopShadow(_companyDetailsWrapper);

            //Initialize recyclerview layoutmanager/scroller
            _layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
            _recyclerView.SetLayoutManager(_layoutManager);
          
            ViewModel.OnCompaniesLocationsChanged += OnCompaniesLocationsChanged;

            //Restore MapState from savedInstanceState
            if (savedInstanceState != null && RestoredData != null)
            {
                //Restore RestoredData from onSaveInstanceState
                var restoredMapState = RestoredData.Get(KeyMapState);
                // Only a Bundle value is taken; anything else leaves _mapState null, so the camera
                // is later moved to the initial focus.
                if (restoredMapState is Bundle bundle)
                {
                    _mapState = bundle;
                }

                var selectedCompanyJsonString = RestoredData.GetString(KeySelectedCompanyLocation);
                if (!string.IsNullOrEmpty(selectedCompanyJsonString))
                {
                    // The restored location is applied by RestoreSelectedCompanyLocation once
                    // layout runs.
                    _selectedCompanyLocation = _jsonConverter.DeserializeObject<CompanyLocation>(selectedCompanyJsonString);
                }
            }

            // MapView gets OnCreate with the saved state before GetMapAsync; a null bundle starts
            // it fresh.
            _mapView.OnCreate(_mapState);
            _mapView.GetMapAsync(this);

            InitiateBindings();

            // Fires on every layout pass until UnsubscribeAndRemove detaches it.
            RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;

            // Markers are added when the view model raises OnCompaniesLocationsChanged; if that
            // fires before OnMapReady, OnMapReady draws them once the map is ready.
            ViewModel.ReloadDataCommand.Execute();

            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            if (_selectedCompanyLocation != null)
            {
                outState.PutString(KeySelectedCompanyLocation, _jsonConverter.SerializeObject(_selectedCompanyLocation));
            }

            if (_mapView != null)
            {
                // A fresh Bundle is filled from the live MapView on each save; if the view is
                // already gone, the last captured state is written instead.
                var mapsState = new Bundle();
                _mapView.OnSaveInstanceState(mapsState);
                _mapState = mapsState;
            }
            if (_mapState != null)
            {
                outState.PutBundle(KeyMapState, _mapState);
            }

            base.OnSaveInstanceState(outState);
        }

        public override void OnResume()
        {
            // MapView has to be forwarded the fragment lifecycle calls for its map to draw and
            // update.
            _mapView?.OnResume();
            base.OnResume();
            // Requests the map again if _googleMap is still null, for example after OnDestroyView
            // cleared it.
            InitializeMap();
        }

        public override void OnPause()
        {
            base.OnPause();

            _mapView?.OnPause();
        }

        private void InitializeMap()
        {
            if (_googleMap == null)
            {
                _mapView.GetMapAsync(this);
            }
        }

        private void AddCompanyListTopShadow(LinearLayout companyWrapper)
        {
            var shadow = new View(companyWrapper.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };

            // Height comes from the theme attribute, with 10 passed as the default. The view goes
            // in at index 0, so it sits above the card list inside the wrapper.
            shadow.LayoutParameters.Height = ThemeUtilities.ObtainThemeDimension(shadow.Context, Resource.Attribute.adv_map_detailsList_topShadow_height, 10);
            shadow.SetBackgroundResource(Resource.Drawable.bg_callout_shadow_bottom_to_top);
            shadow.Alpha = 0.3f;

            companyWrapper.AddView(shadow, 0);
        }

        /// <summary>
        /// The cluster manager has to exist before the replay below, because InitializeMarkers
        /// returns early without it.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            _googleMap = googleMap;
            if (_googleMap != null)
            {
                _googleMap.MapClick += OnMapClick;
                SetupMapClustering();
                OnCompaniesLocationsChanged(this, EventArgs.Empty);
            }
        }

        private void SetupMapClustering()
        {
            if (_googleMap != null)
            {
                _clusterManager = new ClusterManager(Context, _googleMap);
                // Marker options for groups, using the same cluster drawable that the renderer
                // tints.
                _cluster = new MarkerOptions().SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_marker_active_cluster));

                // 7 is passed as the renderer's minimumSize argument; how it is applied is up to
                // the base renderer.
                var clusterSizeLimit = 7;
                _clusterManager.Renderer = new NetworkCompanyLocationClusterRenderer(Context, _googleMap, _cluster,
                    _clusterManager, clusterSizeLimit);

                _clusterManager.SetOnClusterClickListener(this);
                _clusterManager.SetOnClusterItemClickListener(this);
 
                // The map passes camera-idle and marker-click events to the manager, which
                // reclusters after camera moves and routes taps to OnClusterClick or
                // OnClusterItemClick.
                _googleMap.SetOnCameraIdleListener(_clusterManager);
                _googleMap.SetOnMarkerClickListener(_clusterManager);
            }
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            _mapView?.OnLowMemory();
        }

        public override void OnDestroy()
        {
            // Runs in both OnDestroyView and OnDestroy; the null checks let the second call skip
            // what the first already cleared.
            UnsubscribeAndRemove();
            base.OnDestroy();
            _mapView?.OnDestroy();
        }

        public override void OnDestroyView()
        {
            UnsubscribeAndRemove();
            // Cleared so InitializeMap asks for a new map when a new view is created and resumed.
            _googleMap = null;
            _mapView?.OnDestroy();
            _mapView = null;
            base.OnDestroyView();
        }

        private void UnsubscribeAndRemove()
        {
            _clusterManager = null;
            _clusterList = null;
            if (ViewModel != null)
            {
                ViewModel.OnCompaniesLocationsChanged -= OnCompaniesLocationsChanged;
            }

            if (RootView != null && RootView.ViewTreeObserver != null)
            {
                RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }

            if (_googleMap != null)
            {
                _googleMap.MapClick -= OnMapClick;
            }
        }

        //Used when rotating device the second time before any other actions
        private void RestoreSelectedCompanyLocation()
        {
            if (_selectedCompanyLocation != null)
            {
                // Reloads the card list from the saved location and shows the panel instantly at
                // its laid-out position.
                ViewModel.Companies = _selectedCompanyLocation.Companies;
                ShowCompanyView(0, 0);
            }
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (firstLayoutChanged)
            {
                // Moves the wrapper down by its own measured height on the first measured pass, so
                // it starts hidden below, then clears the flag. Until that pass, each layout
                // repeats the width and restore steps.
                if (_companyDetailsWrapper.MeasuredHeight > 0)
                {
                    firstLayoutChanged = false;
                    _companyDetailsWrapper.SetY(_companyDetailsWrapper.GetY() + _companyDetailsWrapper.MeasuredHeight);                                   
                }

                int containerWidth = _networkMapFrameLayoutWrapper.MeasuredWidth;
                // Each card takes 80% of the map container's width; a 1080-pixel container gives
                // 864.
                double cardRelevantWidth = containerWidth * 0.8;
                _companyDetailRecyclerAdapter.ExplicitCompanyItemWidth = Convert.ToInt32(cardRelevantWidth);
                RestoreSelectedCompanyLocation();
            }
        }

        private void RemoveDuplicate()
        {
            var mapFragment = (TouchableMapFragment)Activity.SupportFragmentManager.FindFragmentById(Resource.Id.map);
            if (mapFragment != null)
            {
                Activity.SupportFragmentManager
                    .BeginTransaction().Remove(mapFragment).Commit();
            }
        }

        private void InitiateBindings()
        {
            var bindingSet = this.CreateBindingSet<NetworkMapFragment, NetworkMapViewModel>();

            bindingSet.Bind(_companyDetailRecyclerAdapter).For(view => view.Companies).To(vm => vm.Companies);
            bindingSet.Apply();
        }

        private void OnCompaniesLocationsChanged(object sender, EventArgs e)
        {
            // Does nothing until both the locations and the map exist, so it is safe to call from
            // either the event or OnMapReady.
            if (ViewModel?.CompaniesLocations != null && _googleMap != null)
            {
                InitializeMarkers(ViewModel.CompaniesLocations);

                if (_mapState == null)
                {
                    ApplyInitialGoogleMapFocus(ViewModel.CompaniesLocations);
                }
            }
        }

        public bool OnClusterClick(ICluster cluster)
        {
            //Focus on cluster
            float zoomOut = _googleMap.CameraPosition.Zoom;
            // Centers on the group and zooms in one level from the current zoom, for example 10 to
            // 11; returning true marks the click as handled.
            _googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(cluster.Position, zoomOut + 1));

            return true;
        }

        public bool OnClusterItemClick(Java.Lang.Object marker)
        {
            var selectedMarker = marker as NetworkCompanyLocationClusterItem;

            if (selectedMarker != null && selectedMarker != null)
            {
                // Slides the panel to its laid-out position over 500 ms.
                ShowCompanyView(500, 0);
                
                // Matches the tapped item back to its CompanyLocation by comparing both
                // coordinates within Epsilon; two locations at one point resolve to the first in
                // the list. With no match, null is stored and passed to the command.
                var result = ViewModel.CompaniesLocations.FirstOrDefault(company => 
                    company.Latitude.FloatingPointComparison(selectedMarker.Position.Latitude, Epsilon) &&
                    company.Longitude.FloatingPointComparison(selectedMarker.Position.Longitude, Epsilon));
                
                _selectedCompanyLocation = result;
                
                ViewModel.RegisterLocationSelectedCommand.Execute(_selectedCompanyLocation);
                
                if (result != null)
                {
                    ViewModel.Companies = result.Companies;
                }
            }

            return true;
        }

        private void OnMapClick(object sender, GoogleMap.MapClickEventArgs e)
        {
            // Moves the panel down by its measured height, the same offset the first layout pass
            // applied.
            ShowCompanyView(500, _companyDetailsWrapper.MeasuredHeight);
        }

        private void ShowCompanyView(int animDuration, float position)
        {
            // position is the vertical translation target: 0 is the laid-out place, and the
            // wrapper's height moves it down out of view.
            AnimationUtilities.DoTranslationAnimation(_companyDetailsWrapper, Translation.Vertical, position, false, null, animDuration);
        }


        private void InitializeMarkers(List<CompanyLocation> companyLocations)
        {
            // Returns without changes if the map is not ready yet; OnMapReady replays the change
            // handler later.
            if (companyLocations == null || _clusterManager == null) return;

            // Both the list and the manager are emptied first, so a reload replaces the markers
            // instead of adding to them.
            _clusterList?.Clear();
            _clusterManager.ClearItems();

            foreach (var loc in companyLocations)
            {
                // Null entries are skipped and get no marker.
                if (loc == null) continue;

                LatLng location = new LatLng(loc.Latitude, loc.Longitude);

                StringBuilder sb = new StringBuilder();

                // Add the company item and location in the marker title
                if (loc.Companies != null)
                {
                    foreach (var company in loc.Companies)
                    {
                        if (company == null) continue;

                        sb.Append(company.Name);

                        // IndexOf finds the company's position to decide whether a separator
                        // follows; companies A, B and C give "A, B, C".
                        if (loc.Companies.IndexOf(company) != (loc.Companies.Count() - 1))
                        {
                            sb.Append(", ");
                        }
                    }
                }

                // Active locations get the active marker and all others the inactive one; the
                // renderer applies this icon through MarkerIcon.
                BitmapDescriptor markerIcon = loc.Active ?
                    BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_marker_active) :
                    BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_marker_inactive);

                AddClusterItems(location, sb.ToString(), markerIcon);
            }

            // _clusterList and the manager are cleared above, so a later reload adds only the
            // current items.
            if (_clusterList != null)
            {
                _clusterManager.AddItems(_clusterList);
                _clusterManager.Cluster();
            }
        }

        private void AddClusterItems(LatLng locations, string title, BitmapDescriptor markerIcon)
        {
            if (_clusterList == null)
                _clusterList = new List<NetworkCompanyLocationClusterItem>();

            // Each item carries the joined company names as its title, the chosen icon and the
            // shared _cluster options; the snippet stays null.
            var item = new NetworkCompanyLocationClusterItem(locations.Latitude, locations.Longitude, title, markerIcon, _cluster);
            _clusterList.Add(item);
        }


        private void ApplyInitialGoogleMapFocus(List<CompanyLocation> companyLocations)
        {
            if (_googleMap == null) return;

            // Only active locations decide the focus; the full list is kept for the lookup in
            // FirstOrDefaultLocation.
            var activeCompanyLocations = companyLocations.Where(loc => loc.Active).ToList();
            var location = FirstOrDefaultLocation(activeCompanyLocations, companyLocations);

            _googleMap.AnimateCamera(CameraUpdateFactory.NewLatLng(location));
        }

        private LatLng FirstOrDefaultLocation(List<CompanyLocation> activeCompanyLocations, List<CompanyLocation> companyLocations)
        {
            // The view model's default coordinates are the fallback when no rule below finds a
            // location.
            LatLng location = new LatLng(ViewModel.DefaultLocation.Item1, ViewModel.DefaultLocation.Item2);
            // Exactly one active location means the camera centers on it.
            if (activeCompanyLocations.Count == 1)
            {
                var activeLocation = activeCompanyLocations.Last();
                return location = new LatLng(activeLocation.Latitude, activeLocation.Longitude);
            }
            else
            {
                // With zero or several active locations, each one in turn takes its first company
                // that is not a head office. The method then returns the first location in the
                // full list holding that company. With zero active locations the loop never runs,
                // and the default is returned.
                foreach (var activeCompanyLocation in activeCompanyLocations)
                {
                    var result = activeCompanyLocation.Companies.FirstOrDefault(comp => !comp.HeadOffice);

                    var firstInactiveLocation = companyLocations.FirstOrDefault(loc => loc.Companies.Contains(result));

                    if (firstInactiveLocation != null)
                    {
                        return location = new LatLng(firstInactiveLocation.Latitude, firstInactiveLocation.Longitude);
                    }
                }

                return location;

            }
        }
    }
}
