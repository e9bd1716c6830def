/*
 * Shows the user's own jobs in the shared jobs list fragment and binds the inherited empty view's
 * text button to the view model's empty-view command.
 */
using Android.OS;
using Android.Runtime;

using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.Go.GoTabs;

namespace MeltaVo.Droid.Code.Go
{
	[Register("meltavo.droid.code.go.GoMyJobsFragment")]
	public class GoMyJobsFragment : GoJobsListBaseFragment<GoMyJobsSubViewModel>
	{
		protected override void SetDataBinding()
		{
			var set = this.CreateBindingSet<GoMyJobsFragment, GoMyJobsSubViewModel>();
			set.Bind(_emptyView.TextButton).For(v => v.ClickCommand).To(vm => vm.EmptyViewClickedCommand);
			set.Apply();
		}
	}
}
