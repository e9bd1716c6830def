/*
 * Android fragment for the health explanation step, typed to its sub-view-model, whose layout is
 * chosen through LayoutResource.
 */
namespace MeltaVo.Droid.Source.Fragments.Health
{
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using MeltaVo.Core.SubViewModels.Health.Wizard;
    using MeltaVo.Droid.Source.Base.MvxFragments;

    [Register( "meltavo.droid.source.fragments.health.HealthExplanationFragment" )]
    public class HealthExplanationFragment : MvxBaseFragment<HealthExplanationSubViewModel>
    {
        public override int LayoutResource => Resource.Layout.fragment_health_explanation;

        public override View OnCreateView( LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState )
        {
            // Adds no behaviour of its own and returns whatever view the base fragment builds.
            return base.OnCreateView( inflater, container, savedInstanceState );
        }
    }
}
