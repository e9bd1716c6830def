/*
 * Shows the preboarding selection tab inside the view pager of the tab bar activity. Its layout is
 * inflated through MvvmCross so the layout's bindings attach to PreboardingSelectionViewModel.
 * After inflation, the online card's border is styled in code from the view model.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Cards;
using Java.IO;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using MileFen.Core;
using static Android.Resource;
using Org.Json;
using static Android.Provider.ContactsContract.CommonDataKinds;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs
{
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingSelectionFragment")]
    [MvxViewPagerFragmentPresentation(
            ViewPagerResourceId = Resource.Id.preboardingTabbarController,
            ActivityHostViewModelType = typeof(PreboardingTabBarViewModel)
        )]
    public class PreboardingSelectionFragment : BaseTabFragment<PreboardingSelectionViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context is set before inflation so the layout's bindings can find the
            // view model.
            this.EnsureBindingContextIsSet();

            var view = this.BindingInflate(Resource.Layout.view_preboarding_onboarding, null);

            var card = view.FindViewById<Card>(Resource.Id.cardOnline);
            // Border colour and width are copied once, when the view is created, rather than
            // bound. Later view model changes to them are not shown.
            card.BorderColor = ViewModel.OnlineImageBorderColor;
            card.BorderWidth = ViewModel.OnlineImageBorderWidht;

            return view;
        }
    }
}
