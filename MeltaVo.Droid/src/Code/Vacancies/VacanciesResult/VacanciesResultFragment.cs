/*
 * Shows vacancy search results as one page of the vacancies tab bar's view pager. It inflates a
 * pull-to-refresh list, fills it through a VacanciesResultAdapter with a per-company metadata
 * color, and attaches an empty view. It then binds the empty view, the adapter's save command and
 * a blocking loader to the view model. A restored instance state noted in OnCreate is passed on to
 * the view model in OnViewModelSet. Once the view is built, the view model gets a scroll-to-top
 * action, and the adapter is detached from the list when the view or fragment is destroyed.
 */
using System.Drawing;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Vacancies;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.EmptyViews;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Droid.Source.Molecules.Loaders;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Vacancies.VacanciesResult
{
	[Register("meltavo.droid.code.vacancies.VacanciesResultFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.viewPager, FragmentHostViewType = typeof(VacanciesTabBarFragment))]
	public class VacanciesResultFragment : BaseTabFragment<VacanciesResultSubViewModel>
	{ 
		#region Controls

		private ListView _listView;
		private ListViewRefreshLayout _refreshLayout;
		private View _rootView;
		private EmptyView _emptyView;
		private VacanciesResultAdapter _adapter;

		#endregion
		
		/// <summary>
		/// Raised when OnCreate receives saved state and consumed once in OnViewModelSet, because
		/// the view model may not exist yet when OnCreate runs.
		/// </summary>
		private bool _reloadFromBundle = false;

		public override void OnCreate(Bundle savedInstanceState)
		{
			if (savedInstanceState is not null)
			{
				_reloadFromBundle = true;
			}
			
			// The flag is set before the base call, so it is already in place if OnViewModelSet
			// runs during that call.
			base.OnCreate(savedInstanceState);
		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.fragment_vacancies_saved_vacancies, null);

			_listView = _rootView.FindViewById<ListView>(Resource.Id.listView);
			_refreshLayout = _rootView.FindViewById<ListViewRefreshLayout>(Resource.Id.refreshLayout);
			_listView.SetRefreshLayout(_refreshLayout);
			_listView.EnablePullToRefresh = true;

			// The override color picks a value for the current operating company and is converted
			// to System.Drawing.Color, which the adapter passes to every row it creates.
			_adapter = new VacanciesResultAdapter(
				BindingContext as IMvxAndroidBindingContext,
				(Color)new OpcoOverrideColor(
					SolneriaColors.UISecondaryTint60,
					RalrenorColors.UIGrey60,
					PrinoraColors.Grey50
				)
			);
			_listView.Adapter = _adapter;

            // Must be created before SetDataBinding, which dereferences _emptyView and its
            // TextButton.
            _emptyView = CreateEmptyView();
            _listView.EmptyView = _emptyView;

			SetDataBinding();

			// Lets the view model scroll this list to the top. It is set only when a view model is
			// already attached at this point.
			if (ViewModel is not null)
            {
				ViewModel.ActionScrollToTop = ScrollListViewToTop;
			}
			
			return _rootView;
		}

		public override void OnViewModelSet()
		{
			base.OnViewModelSet();

			if (_reloadFromBundle)
			{
				// Cleared before the view model flag is raised, so a later OnViewModelSet call
				// does not pass it on again.
				_reloadFromBundle = false;
				ViewModel.ReloadedFromBundle = true;
			}
		}
		
		public override void OnDestroyView()
		{
			base.OnDestroyView();
			if (_listView != null)
			{
				// Detaching the adapter stops the list from holding the adapter and its rows once
				// the view is gone.
				_listView.Adapter = null;
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// _listView is not cleared in OnDestroyView, so this detaches the same last-created
			// list again.
			if (_listView != null)
			{
				_listView.Adapter = null;
			}
		}

		private void SetDataBinding()
		{
			var loader = new BlockingLoader(Context);
			
			var bindingSet = this.CreateBindingSet<VacanciesResultFragment, VacanciesResultSubViewModel>();

			bindingSet.Bind(_emptyView.TextButton)
					  .For(v => v.ClickCommand)
					  .To(vm => vm.EmptyViewClickedCommand);

			bindingSet.Bind(_listView)
					  .For(p => p.EnableEmptyView)
					  .To(vm => vm.EmptyViewEnabled);

			bindingSet.Bind(_emptyView)
					  .For(p => p.DescriptionText)
					  .To(vm => vm.EmptyViewMessageText);

			bindingSet.Bind(_emptyView)
					  .For(p => p.ButtonText)
					  .To(vm => vm.EmptyViewButtonText);

			// Gives the adapter the command its rows use when they report a saved vacancy.
			bindingSet.Bind(_adapter)
					  .For(p => p.VacancySavedCommand)
					  .To(vm => vm.VacancySavedCommand);

			bindingSet.Bind(loader)
					  .For(p => p.Active)
					  .To(vm => vm.LoadVacancyDetailTask.IsNotCompleted);

			// None of the bindings above take effect until Apply runs.
			bindingSet.Apply();
		}

		private EmptyView CreateEmptyView()
        {
			EmptyView emptyView = new EmptyView(Context);
			emptyView.ImageResource = "empty_job_list";

			return emptyView;
		}
		
		private void ScrollListViewToTop()
		{
			// _listView is null until OnCreateView has run, so an earlier call does nothing.
			_listView?.ScrollToTop();
		}
	}
}
