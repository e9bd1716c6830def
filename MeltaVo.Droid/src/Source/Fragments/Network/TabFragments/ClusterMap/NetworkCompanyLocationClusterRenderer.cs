/*
 * Draws markers for the company-location clustering: a group gets a tinted badge bitmap showing
 * how many items it holds, and a lone item gets the icon stored on the item. One IconGenerator is
 * created lazily and reused. Before each group is drawn, its background, text style and padding
 * are set afresh for that group's size, so these settings never carry over from the previous
 * group. The constructors only forward their arguments to the base renderer.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using AndroidX.Core.Content;
using MeltaVo.Droid.Source.Base.GoogleMaps.Clustering;
using MeltaVo.Droid.Source.Utilities;
using Com.Google.Maps.Android.Clustering;
using Com.Google.Maps.Android.UI;
using Java.Lang;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments.ClusterMap
{
    public class NetworkCompanyLocationClusterRenderer : SimpleClusterRenderer<NetworkCompanyLocationClusterItem>
    {
        private IconGenerator _clusterIconGenerator;

        public NetworkCompanyLocationClusterRenderer(IntPtr intPtr, JniHandleOwnership ownerShip) : base(intPtr, ownerShip)
        {
        }

        public NetworkCompanyLocationClusterRenderer(Context context, GoogleMap map, ClusterManager manager) : base(context, map, manager)
        {
        }

        public NetworkCompanyLocationClusterRenderer(Context context, GoogleMap map, MarkerOptions clusterOptions, ClusterManager manager) : base(context, map, clusterOptions, manager)
        {
        }

        public NetworkCompanyLocationClusterRenderer(Context context, GoogleMap map, MarkerOptions clusterOptions, ClusterManager manager, int minimumSize) : base(context, map, clusterOptions, manager, minimumSize)
        {
        }

        /// <summary>
        /// Creates the generator on first use with the renderer's Context and caches it, so every
        /// later call returns the same instance.
        /// </summary>
        private IconGenerator GetIconGenerator()
        {
            if (_clusterIconGenerator == null)
            {
                _clusterIconGenerator =
                    new IconGenerator(Context);
            }
            return _clusterIconGenerator;
        }

        //Adapt IconGenerator instance
        private void PrepareClusterIconGeneratorForClusterSize(IconGenerator iconGenerator, ICluster cluster)
        {
            // A null generator or cluster changes nothing, so the previous group's style stays in
            // place.
            if (iconGenerator == null || cluster == null)
                return;

            // Three bands by count. 100 and up use cluster_big; 10 to 99 and 1 to 9 use
            // cluster_small. Left padding grows as the digits get fewer: 8 dp, then 9, then 12.
            // Right and bottom padding are 0. For example, a size of 42 gets cluster_small with 9
            // dp left and 2 dp top.
            if (cluster.Size > 99)
            {
                iconGenerator.SetTextAppearance(Context, Resource.Style.cluster_big);
                
                int paddingLeft = (int)Context.DPIToPixels(8);
                int paddingTop = (int)Context.DPIToPixels(5);

                iconGenerator.SetContentPadding(paddingLeft, paddingTop, 0, 0);
            }
            else if (cluster.Size > 9)
            {                
                var paddingLeft = (int)Context.DPIToPixels(9);
                var paddingTop = (int)Context.DPIToPixels(2);
                
                iconGenerator.SetTextAppearance(Context, Resource.Style.cluster_small);
                iconGenerator.SetContentPadding(paddingLeft, paddingTop, 0, 0);
            }
            else
            {
                int paddingLeft = (int)Context.DPIToPixels(12);
                int paddingTop = (int)Context.DPIToPixels(3);
                
                iconGenerator.SetTextAppearance(Context, Resource.Style.cluster_small);
                iconGenerator.SetContentPadding(paddingLeft, paddingTop, 0, 0);
            }
        }

        protected sealed override void DoBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions)
        {
            IconGenerator generator = GetIconGenerator();

            // The drawable is fetched and tinted with the theme's adv_primary color on every call,
            // then set as the background before the size-specific text settings.
            Drawable drawable = ContextCompat.GetDrawable(Context, Resource.Drawable.ic_marker_active_cluster);
            drawable.SetColorFilter(Context.ObtainThemeColor(Resource.Attribute.adv_primary), PorterDuff.Mode.SrcAtop);
            generator.SetBackground(drawable);


            PrepareClusterIconGeneratorForClusterSize(generator, cluster);

            // MakeIcon draws the count over the background; a 150-item group yields a badge
            // reading 150 in the big style.
            Bitmap clusterBitmap = generator.MakeIcon(cluster.Size.ToString() ?? "");
            markerOptions.SetIcon(BitmapDescriptorFactory.FromBitmap(clusterBitmap));
        }

        protected sealed override void DoBeforeClusterItemRendered(NetworkCompanyLocationClusterItem clusterItem, MarkerOptions markerOptions)
        {
            // A lone item uses whatever BitmapDescriptor it carries, which the fragment sets to
            // the active or inactive marker.
            markerOptions.SetIcon(clusterItem.MarkerIcon);
        }
    }
}
