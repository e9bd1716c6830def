/*
 * Shared setup helpers for finance tab fragments. One gives a RecyclerView a vertical
 * LinearLayoutManager. Two overloads color a pull-to-refresh indicator with the theme's primary
 * and accent colors: one for an MvxSwipeRefreshLayout, which also receives the refresh command,
 * and one for a DynamicRecyclerView.
 */
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Layouts;
using System;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    public abstract class BaseFinanceInfoFragment<TViewModel> : MvxBaseFragment<TViewModel>
        where TViewModel : AbstractBaseViewModel
    {
        protected void ApplyVerticalLayoutManager(RecyclerView recycler)
        {
            // Built from the fragment's Context, so it should be called while the fragment is
            // attached.
            LinearLayoutManager layoutManager = new LinearLayoutManager(Context);
            layoutManager.Orientation = LinearLayoutManager.Vertical;
            recycler.SetLayoutManager(layoutManager);
        }

        protected void SetupThemedRefresher(MvxSwipeRefreshLayout refresher, MvvmCross.Commands.IMvxCommand refreshCommand)
        {
            refresher.RefreshCommand = refreshCommand;
            var primaryColorInt = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorPrimary);
            var accentColorInt = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorAccent);
            // Colors are passed as ARGB ints, primary first and then accent, and the spinner
            // cycles through them in that order.
            refresher.SetColorSchemeColors(new[] { primaryColorInt.ToArgb(), accentColorInt.ToArgb() });
        }

        protected void SetupThemedRefresher(DynamicRecyclerView recyclerView)
        {
            var primaryColorInt = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorPrimary);
            var accentColorInt = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorAccent);
            // Same theme colors as the other overload, but the DynamicRecyclerView applies them to
            // its own refresher and no command is set here.
            recyclerView.SetRefresherColorSchemeColors(new[] { primaryColorInt.ToArgb(), accentColorInt.ToArgb() });
        }
    }
}
