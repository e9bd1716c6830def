/*
 * Numbers the adapter's row view types. The guest header uses ~Personalisation, which is -3, so it
 * never clashes with these three values.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.SubViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Navigation
{
    internal enum NavigationViewTypes
    {
        Category = 0,
        Simple = 1,
        Personalisation = 2,
    }
}
