/*
 * Holds one health overview row, passing its view and binding context to ListViewViewHolder
 * without adding behaviour.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Health.HealthOverview;

public class HealthOverviewViewHolder: ListViewViewHolder
{
    public HealthOverviewViewHolder(
        View view,
        IMvxAndroidBindingContext context) : base(view, context)
    {
    }
}
