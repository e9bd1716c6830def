/*
 * Holds one map point for the clustering library: a position plus an optional title, snippet,
 * marker icon and marker options, each a plain get/set value with no checks. The map fragment
 * builds these from company locations with the title, icon and options constructor, the cluster
 * manager groups them, and the renderer reads MarkerIcon when it draws a lone item.
 */
using System;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Com.Google.Maps.Android.Clustering;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.ClusterMap
{
    public class NetworkCompanyLocationClusterItem : Java.Lang.Object, IClusterItem
    {
        /// <summary>
        /// Constructor the Xamarin Android runtime uses to wrap an existing Java object from its
        /// JNI handle; it sets nothing, so Position and every property stay null.
        /// </summary>
        public NetworkCompanyLocationClusterItem(IntPtr intPtr, JniHandleOwnership ownerShip) : base(intPtr, ownerShip)
        {
        }

        private string _title;
        private string _snippet;
        private BitmapDescriptor _marker;
        private MarkerOptions _clusterOptions;

        /// <summary>
        /// Position-only item; the four other fields are set to null explicitly.
        /// </summary>
        public NetworkCompanyLocationClusterItem(double lat, double lng)
        {
            this.Position = new LatLng(lat, lng);
            this._title = null;
            this._snippet = null;
            this._marker = null;
            this._clusterOptions = null;
        }

        public NetworkCompanyLocationClusterItem(double lat, double lng, String title, String snippet)
        {
            this.Position = new LatLng(lat, lng);
            this.Title = title;
            this.Snippet = snippet;
        }

        /// <summary>
        /// Each overload leaves any field it is not given at null; this one has no title or
        /// snippet, and the next one has no snippet.
        /// </summary>
        public NetworkCompanyLocationClusterItem(double lat, double lng, BitmapDescriptor markerIcon, MarkerOptions clusterOptions)
        {
            this.Position = new LatLng(lat, lng);
            this.MarkerIcon = markerIcon;
            this.ClusterOptions = clusterOptions;

        }

        public NetworkCompanyLocationClusterItem(double lat, double lng, String title, BitmapDescriptor markerIcon, MarkerOptions clusterOptions)
        {
            this.Position = new LatLng(lat, lng);
            this.Title = title;
            this.MarkerIcon = markerIcon;
            this.ClusterOptions = clusterOptions;
        }

        public NetworkCompanyLocationClusterItem(double lat, double lng, String title, String snippet, BitmapDescriptor markerIcon, MarkerOptions clusterOptions)
        {
            this.Position = new LatLng(lat, lng);
            this.Title = title;
            this.Snippet = snippet;
            this.MarkerIcon = markerIcon;
            this.ClusterOptions = clusterOptions;

        }

        /// <summary>
        /// Position is the only auto-property; the fragment's click handler matches an item back to
        /// its company location through this latitude and longitude.
        /// </summary>
        public LatLng Position { get; set; }

        public string Snippet
        {
            get { return _snippet; }
            set
            {
                _snippet = value;
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
            }
        }

        public BitmapDescriptor MarkerIcon
        {
            get { return _marker; }
            set
            {
                _marker = value;
            }
        }

        public MarkerOptions ClusterOptions
        {
            get { return _clusterOptions; }

            set
            {
                _clusterOptions = value;
            }
        }
    }
}
