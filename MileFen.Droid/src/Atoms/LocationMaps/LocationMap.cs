/*
 * Extends the Google Maps support fragment to implement ILocationMap. The hidden flag is kept in a
 * field, because the fragment's view exists only after OnCreateView, which applies the stored flag
 * and hooks touches. Touches are turned into TouchDown and TouchUp events and then passed on to
 * the map. The marker settings are only stored.
 */
using System;
using Android.Gms.Maps;
using Android.OS;
using Android.Views;
using MileFen.Core.Definitions.Atoms.LocationMaps;

namespace MileFen.Droid.Source.Atoms.LocationMaps
{
    /// <summary>
    /// A map fragment showing one location marker; touches on the map raise TouchDown and TouchUp.
    /// </summary>
    public class LocationMap : SupportMapFragment, ILocationMap
    {
        private View _view;
        /// <summary>
        /// Keeps a value that was set before the view existed, so OnCreateView can apply it.
        /// </summary>
        private bool _isHidden;

        public event EventHandler TouchDown;
        public event EventHandler TouchUp;

        public string MarkerImageName { get; set; }
        public LocationMarker LocationMarker { get; set; }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                _isHidden = value;
                if (_view != null) _view.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = base.OnCreateView(inflater, container, savedInstanceState);
            // Touches are hooked on each newly created view, since earlier views are not reused.
            _view.Touch += OnMapTouched;
            _view.Visibility = _isHidden ? ViewStates.Gone : ViewStates.Visible;
            return _view;
        }

        private void OnMapTouched(object sender, View.TouchEventArgs e)
        {
            // A missing motion event counts as Cancel and therefore raises TouchUp.
            var action = e.Event?.Action ?? MotionEventActions.Cancel;
            if (action == MotionEventActions.Down) TouchDown?.Invoke(this, EventArgs.Empty);
            else if (action == MotionEventActions.Up || action == MotionEventActions.Cancel) TouchUp?.Invoke(this, EventArgs.Empty);
            // Leaving the touch unhandled lets the map still pan and zoom.
            e.Handled = false;
        }
    }
}
