/*
 * Hosts the network section as a tabbed view pager bound to NetworkSubViewModel and presented in
 * MainViewModel's content_frame. GetViewPager, GetTabStrip and GetViewPagerFragments supply the
 * pager, its tab strip and three tabs (map, contacts, profile) to the MvxBaseTabViewPagerFragment
 * base. OnCreateView subscribes to the view model's first-time and tour-closed events before
 * running CheckFirstTimeCommand. A closed network tour switches to tab index 2, and OnDestroyView
 * removes both subscriptions before the base tears down.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.Network;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Network.TabFragments;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Fragments.Network
{
    /// <summary>
    /// Register gives the Java-side class this fixed name instead of a generated one.
    /// </summary>
    [Register("meltavo.droid.source.fragments.network.NetworkFragment")]
    [MvxFragmentPresentation(
			typeof(MainViewModel),
			Resource.Id.content_frame,
            true)]
    public class NetworkFragment : MvxBaseTabViewPagerFragment<NetworkSubViewModel>
    {
        LayoutInflater mInflater;

        public override int LayoutResource => Resource.Layout.NetworkFragment;

        protected LinearLayout TabStripWrapper { get; private set; }
        protected View PrelollipopShadowView { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            mInflater = inflater;
            TabStripWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.tab_strip_wrapper);
            PrelollipopShadowView = RootView.FindViewById<View>(Resource.Id.prelollipop_shadow_view);
            // A limit of 2 keeps up to two pages on each side of the current one alive, so with
            // three tabs all of them stay created while switching.
            ViewPager.OffscreenPageLimit = 2;

            // Handlers are attached before the command runs so that any events it raises straight
            // away are received.
            ViewModel.OnNotFirstTime += OnNotFirstTime;
            ViewModel.OnCloseNetworkTour += OnCloseNetworkTour;
            ViewModel.CheckFirstTimeCommand.Execute();

            ApplyShadowBelowTabstrip();

            return RootView;
        }

        /// <summary>
        /// Empty handler: the not-first-time event causes no change in this fragment.
        /// </summary>
        private void OnNotFirstTime(object sender, System.EventArgs e)
        {
        }

        private void OnCloseNetworkTour(object sender, System.EventArgs e)
        {
            // Counting from zero, index 2 is the third entry from GetViewPagerFragments, the
            // profile tab.
            SwitchToTab(2);
        }

        private void ApplyShadowBelowTabstrip()
        {
            // The fallback shadow view is hidden unconditionally and elevation draws the shadow
            // instead; View.Elevation takes pixels, so 15 is not scaled by density.
            PrelollipopShadowView.Visibility = ViewStates.Gone;

            TabStripWrapper.Elevation = 15;
        }

        public override void OnDestroyView()
        {
            // The view model holds delegates to these handlers until they are removed here, before
            // the base class tears the view down.
            ViewModel.OnNotFirstTime -= OnNotFirstTime;
            ViewModel.OnCloseNetworkTour -= OnCloseNetworkTour;
            base.OnDestroyView();
        }

        protected override List<MvxPagedFragmentInfo> GetViewPagerFragments()
        {
            // List order sets tab order (map, contacts, profile), and each entry pairs a title and
            // fragment type with the sub view model that tab is bound to.
            List<MvxPagedFragmentInfo> viewPagerFragments = new List<MvxPagedFragmentInfo>();

            viewPagerFragments.Add(new MvxPagedFragmentInfo(ViewModel.NetworkMapTabTitle, typeof(NetworkMapFragment), ViewModel.NetworkMapViewModel));
            viewPagerFragments.Add(new MvxPagedFragmentInfo(ViewModel.ContactsTabTitle, typeof(NetworkContactsFragment), ViewModel.NetworkContactsViewModel));
            viewPagerFragments.Add(new MvxPagedFragmentInfo(ViewModel.ProfileTabTitle, typeof(NetworkProfileFragment), ViewModel.NetworkProfileViewModel));

            return viewPagerFragments;
        }

        protected override ManagableViewPager GetViewPager()
        {
            var viewPager = RootView.FindViewById<ManagableViewPager>(Resource.Id.pager);
            // SwipeEnabled is set to false on the pager before it is handed to the base class.
            viewPager.SwipeEnabled = false;
            return viewPager;
        }

        protected override ViewPagerTabStripWidgetView GetTabStrip()
        {
            return RootView.FindViewById<ViewPagerTabStripWidgetView>(Resource.Id.pager_tab_strip);
        }
    }
}
