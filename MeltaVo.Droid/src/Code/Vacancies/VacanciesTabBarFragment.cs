/*
 * Hosts the vacancies pages in a view pager placed in the main view model's content frame, and
 * builds a top tab bar of text toggle buttons. Buttons for results and personalized vacancies are
 * always added. A third button, for applications, is created and bound only when the current
 * company is not OperationCompany.Prinora. Button texts, the selected index and the bar's hidden
 * state all come from the view model through one binding set, which is applied after every binding
 * is declared.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Core;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Vacancies
{
	[Register("meltavo.droid.code.vacancies.VacanciesTabBarFragment")]
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
	public class VacanciesTabBarFragment : BaseTabBarFragment<VacanciesTabBarSubViewModel>
	{
		#region Controls

		private View _rootView;

		private TextToggleButton _resultTextToggleButton;
		private TextToggleButton _personalizedVacanciesTextToggleButton;
        private TextToggleButton _myApplicationsTextToggleButton;

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.fragment_vacancies_tab_bar, null);

			ViewPager = _rootView.FindViewById<ViewPager>(Resource.Id.viewPager);
			// Keeps up to two pages on each side of the current one alive, so with at most three
			// pages none are recreated when switching tabs.
			ViewPager.OffscreenPageLimit = 2;

			// Must follow the inflation, because it looks up the tab bar inside _rootView.
			this.ConstructTopTabBar();

			return _rootView;
		}

		private void ConstructTopTabBar()
		{
			// The order in which buttons are added is the order handed to the tab bar.
			List<IToggleButton> toggleButtons = new();

			_resultTextToggleButton = new TextToggleButton(Context);
			toggleButtons.Add(_resultTextToggleButton);

            _personalizedVacanciesTextToggleButton = new TextToggleButton(Context);
			toggleButtons.Add(_personalizedVacanciesTextToggleButton);

			// For OperationCompany.Prinora the applications button is never created and its field
			// stays null; its bindings below use the same check.
			if (CompanyUtils.Current != OperationCompany.Prinora)
			{
				_myApplicationsTextToggleButton = new TextToggleButton(Context);
				toggleButtons.Add(_myApplicationsTextToggleButton);
			}

			var tabBar = _rootView.FindViewById<MileFen.Droid.Source.Molecules.TabBars.TabBar>(Resource.Id.tabBarVacancies);
			tabBar.SetToggleButtons(toggleButtons);

			var bindingSet = this.CreateBindingSet<VacanciesTabBarFragment, VacanciesTabBarSubViewModel>();

			// Checked and unchecked states use the same text, so a button's label does not change
			// when it is selected.
			bindingSet.Bind(_resultTextToggleButton)
					  .For(v => v.TextChecked)
					  .To(vm => vm.SearchAllJobsTabButtonText);

			bindingSet.Bind(_resultTextToggleButton)
					  .For(v => v.TextUnchecked)
					  .To(vm => vm.SearchAllJobsTabButtonText);

			// Repeats the creation check, because _myApplicationsTextToggleButton is null for
			// OperationCompany.Prinora and must not be bound.
			if (CompanyUtils.Current != OperationCompany.Prinora)
			{
				bindingSet.Bind(_myApplicationsTextToggleButton)
					      .For(v => v.TextChecked)
					      .To(vm => vm.MyApplicationsTabButtonText);

				bindingSet.Bind(_myApplicationsTextToggleButton)
						  .For(v => v.TextUnchecked)
						  .To(vm => vm.MyApplicationsTabButtonText);
			}

            bindingSet.Bind(_personalizedVacanciesTextToggleButton)
					  .For(v => v.TextChecked)
					  .To(vm => vm.PersonalizedVacanciesTabButtonText);

			bindingSet.Bind(_personalizedVacanciesTextToggleButton)
					  .For(v => v.TextUnchecked)
					  .To(vm => vm.PersonalizedVacanciesTabButtonText);

			// The bar holds two buttons for OperationCompany.Prinora and three otherwise, which
			// limits the positions this index can refer to.
			bindingSet.Bind(tabBar)
					  .For(v => v.CurrentIndex)
					  .To(vm => vm.CurrentIndex);

			bindingSet.Bind(tabBar)
					  .For(v => v.IsHidden)
					  .To(vm => vm.IsTabBarHidden);

			// None of the bindings take effect until Apply, so the conditional bindings above must
			// be declared before this call.
			bindingSet.Apply();
		}
	}
}
