/*
 * Base for map cluster renderers over items of type T. The constructors store the context, the
 * marker options for clusters and the minimum cluster size. Each of the renderer's two render
 * hooks first applies the default styling and then calls an abstract method where the subclass
 * changes the marker options.
 */
using System;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Com.Google.Maps.Android.Clustering;
using Com.Google.Maps.Android.Clustering.View;

namespace MeltaVo.Droid.Source.Base.GoogleMaps.Clustering
{
    /// <summary>
    /// Cluster renderer for items of type T: subclasses style the marker of a cluster and of a
    /// single item. Clusters form from minimumSize items on.
    /// </summary>
    public abstract class SimpleClusterRenderer<T> : DefaultClusterRenderer where T : Java.Lang.Object, IClusterItem
    {
        protected SimpleClusterRenderer(IntPtr javaReference, JniHandleOwnership transfer) : base(null, null, null)
        {
        }

        protected SimpleClusterRenderer(Context context, GoogleMap map, ClusterManager manager) : base(context, map, manager)
        {
            Context = context;
        }

        protected SimpleClusterRenderer(Context context, GoogleMap map, MarkerOptions clusterOptions, ClusterManager manager) : this(context, map, manager)
        {
            // Only stored for subclasses; it stays null when the three-argument constructor is
            // used.
            ClusterOptions = clusterOptions;
        }

        protected SimpleClusterRenderer(Context context, GoogleMap map, MarkerOptions clusterOptions, ClusterManager manager, int minimumSize) : this(context, map, clusterOptions, manager)
        {
            // MinClusterSize belongs to DefaultClusterRenderer; the other constructors leave its
            // default in place.
            MinClusterSize = minimumSize;
        }

        protected Context Context { get; }

        protected MarkerOptions ClusterOptions { get; }

        protected abstract void DoBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions);

        protected abstract void DoBeforeClusterItemRendered(T clusterItem, MarkerOptions markerOptions);

        protected override void OnBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions)
        {
            // The default styling runs first, so the subclass's settings on markerOptions win.
            base.OnBeforeClusterRendered(cluster, markerOptions);
            DoBeforeClusterRendered(cluster, markerOptions);
        }

        protected override void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions)
        {
            base.OnBeforeClusterItemRendered(item, markerOptions);
            // Items of another type keep only the default styling.
            if (item is T clusterItem)
                DoBeforeClusterItemRendered(clusterItem, markerOptions);
        }
    }
}
