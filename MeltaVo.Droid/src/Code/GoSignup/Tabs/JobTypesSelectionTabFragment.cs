/*
 * Shows a job-type list as one page of the sign-up view pager, and wires each row's checkbox to
 * the view model's item-selected command. OnCreateView inflates the layout with bindings and finds
 * the list. It then registers the root view for the header scroll effect, attaches the adapter and
 * binds the view model's loading state. The loading state goes to the host activity's blocking
 * loader. SetMenuVisibility repeats the scroll registration whenever the page's visibility
 * changes, so only the visible page registers. The view holder at the end assigns the command it
 * receives to its checkbox selector.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.GoSignup.Tabs;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.GoSignup.TabBar;

namespace MeltaVo.Droid.Code.GoSignup.Tabs
{
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.goSignupTabBarActivityLockableviewPager, ActivityHostViewModelType = typeof(GoSignupTabBarViewModel))]
    public class JobTypesSelectionTabFragment : BaseTabFragment<JobTypesSelectionTabViewModel>
    {
        private View _rootView;
        private JobTypesSelectionListViewAdapter _adapter;
        private ListView _listView;
        private bool _loadingNotCompleted;

        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted. Each assignment is forwarded to the activity's
        /// blocking loader, tagged with the view model's type name. Outside a
        /// GoSignupTabBarActivity, or with no presenter, only the field changes.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
                {
                    goSignupTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(JobTypesSelectionTabViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate, or the bindings in the
            // inflated layout have nothing to bind against.
            this.EnsureBindingContextIsSet();

            // A null parent leaves the inflated view detached; the returned view is attached by
            // the framework.
            _rootView = this.BindingInflate(Resource.Layout.view_jobtypes_selection_tab, null);

            _listView = _rootView.FindViewById<ListView>(Resource.Id.listView);

            SetScroll();
            SetBehaviour();
            SetDataBinding();

            return _rootView;
        }

        /// <summary>
        /// Runs as the pager makes this page current or not, so the header scroll effect follows
        /// the visible page.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            SetScroll();
        }

        private void SetBehaviour()
        {
            // The `as` cast yields null if the context is not an Android binding context. The
            // adapter also receives the view model's selection command for its rows.
            _adapter = new JobTypesSelectionListViewAdapter(BindingContext as IMvxAndroidBindingContext, ViewModel.ItemSelectedCommand);
            _listView.Adapter = _adapter;
            // Turns off the overscroll glow at the list ends.
            _listView.OverScrollMode = OverScrollMode.Never;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<JobTypesSelectionTabFragment, JobTypesSelectionTabViewModel>();

            set.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }

        private void SetScroll()
        {
            // SetMenuVisibility can run before OnCreateView, so the method skips until the root
            // view exists and the page is visible.
            if (!IsMenuVisible || _rootView == null)
            {
                return;
            }

            if (Activity is GoSignupTabBarActivity goSignupTabBarActivity)
            {
                goSignupTabBarActivity.AddScrollEffectToHeaderContent(_rootView);
            }
        }
    }

    /// <summary>
    /// Row view holder. It hands the command it is given to the row's checkbox selector, so a tap
    /// runs that command.
    /// </summary>
    public class JobTypesSelectionViewHolder : ListViewViewHolder
    {
        private IMvxAsyncCommand _selectorClickedCommand { get; set; }
        private readonly MileFen.Droid.Source.Molecules.Selectors.CheckBoxSelector _checkBoxSelectorTitle;

        public JobTypesSelectionViewHolder(View view, IMvxAndroidBindingContext bindingContext, IMvxAsyncCommand selectorClickedCommand) : base(view, bindingContext)
        {
            _selectorClickedCommand = selectorClickedCommand;

            _checkBoxSelectorTitle = view.FindViewById<MileFen.Droid.Source.Molecules.Selectors.CheckBoxSelector>(Resource.Id.checkboxSelector);

            SetDataBinding();
        }

        private void SetDataBinding()
        {
            // With a null command, the selector's ClickCommand is left as it was.
            if (_selectorClickedCommand is not null)
            {
                _checkBoxSelectorTitle.ClickCommand = _selectorClickedCommand;
            }
        }
    }
}
