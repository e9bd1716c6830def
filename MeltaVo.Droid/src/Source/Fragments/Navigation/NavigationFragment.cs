/*
 * Hosts the navigation list as an MvvmCross fragment whose vertical RecyclerView is filled by a
 * NavigationCategorizedAdapter bound to a NavigationSubViewModel. A click on a category, simple or
 * header item first raises the fragment's NavigationItemSelected event. For category and simple
 * items it then executes the clicked item's ClickCommand, passing the item itself. Bindings are
 * created from OnCreateView or OnViewModelSet once both the adapter and the view model exist. A
 * personalisation change from the view model rebinds only the first adapter position, and the
 * adapter is detached from the recycler view in OnDestroyView and OnDestroy.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.FloatingActionButton;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MeltaVo.Core.SubViewModels.Navigation;
using System;
using AndroidX.DrawerLayout.Widget;
using MvvmCross;

namespace MeltaVo.Droid.Source.Fragments.Navigation
{
    /// <summary>
    /// Fixes the Java class name under which Android sees this managed fragment type.
    /// </summary>
    [Register("meltavo.droid.source.fragments.navigation.NavigationFragment")]
    public class NavigationFragment : MvxBaseFragment<NavigationSubViewModel>
    {
        #region PRIVATES

        /// <summary>
        /// Raised for every adapter click, before the item's command runs; listeners receive a
        /// plain EventArgs.
        /// </summary>
        public event EventHandler NavigationItemSelected;

        private RecyclerView mRecyclerView;

        private NavigationCategorizedAdapter mCategoryAdapter;
        #endregion



        public override int LayoutResource { get { return Resource.Layout.fragment_navigation; } }



        #region LIFECYCLE METHODS

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            mRecyclerView = RootView.FindViewById<RecyclerView>(Resource.Id.navigation_fragment_recyclerView);
            mRecyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false));

            mCategoryAdapter = new NavigationCategorizedAdapter(Context);
            mRecyclerView.SetAdapter(mCategoryAdapter);

            mCategoryAdapter.CategoryItemClicked += OnCategoryClicked;
            mCategoryAdapter.SimpleItemClicked += OnSimpleClicked;
            mCategoryAdapter.HeaderItemClicked += OnHeaderClicked;

            // Bindings need both the adapter and the view model. Whichever of OnCreateView and
            // OnViewModelSet finds both ready calls InitViewModelBindings.
            if (ViewModel != null)
            {
                InitViewModelBindings();
            }

            return RootView;
        }

        public override void OnViewModelSet()
        {
            if (mCategoryAdapter != null && ViewModel != null)
            {
                InitViewModelBindings();
            }
        }

        #endregion



        #region VIEW MODEL BINDINGS

        /// <summary>
        /// Binds four adapter properties to view model properties and subscribes to personalisation
        /// changes. The binding set takes effect only when Apply is called.
        /// </summary>
        private void InitViewModelBindings()
        {
            var set = this.CreateBindingSet<NavigationFragment, NavigationSubViewModel>();

            set.Bind(mCategoryAdapter).For(ad => ad.CategoryItems).To(vm => vm.NavigationCategories);
            set.Bind(mCategoryAdapter).For(ad => ad.PersonalistionDetails).To(vm => vm.Personalisation);
            set.Bind(mCategoryAdapter).For(ad => ad.HasRegisteredUser).To(vm => vm.HasRegisteredUser);
            set.Bind(mCategoryAdapter).For(ad => ad.AnonHeaderInfo).To(vm => vm.AnonHeaderInfo);

            set.Apply();

            ViewModel.OnPersonalisationChanged += OnPersonalisationChanged;
        }

        #endregion



        #region EVENT HANDLERS

        private void OnCategoryClicked(object sender, CategoryNavigationItemClickEventArgs args)
        {
            // The selection event fires before the command executes, so listeners are told about
            // the selection before the item's action runs.
            RaiseNavigationItemSelected();
            args.CategoryItem.ClickCommand?.Execute(args.CategoryItem);
        }

        private void OnSimpleClicked(object sender, SimpleNavigationItemClickEventArgs args)
        {
            RaiseNavigationItemSelected();
            args.NavigationItem.ClickCommand?.Execute(args.NavigationItem);
        }

        private void OnHeaderClicked(object sender, EventArgs e)
        {
            RaiseNavigationItemSelected();
        }

        private void RaiseNavigationItemSelected()
        {
            // Copying the delegate to a local before the null check keeps a subscriber removed
            // between the check and the call from causing a null reference.
            EventHandler handler = NavigationItemSelected;

            handler?.Invoke(this, new EventArgs());
        }

        private void OnPersonalisationChanged(object sender, EventArgs e)
        {
            // Only adapter position 0 is rebound, so whatever the adapter shows first is refreshed
            // while the other rows stay as they are.
            mCategoryAdapter.NotifyItemChanged(0);
        }
        #endregion



        #region CLEAN UP

        /// <summary>
        /// The null checks cover a fragment whose view model was never set or whose view was never
        /// created, since the adapter exists only after OnCreateView.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ViewModel != null)
                    ViewModel.OnPersonalisationChanged -= OnPersonalisationChanged;

                if (mCategoryAdapter != null)
                {
                    mCategoryAdapter.CategoryItemClicked -= OnCategoryClicked;
                    mCategoryAdapter.SimpleItemClicked -= OnSimpleClicked;
                }
            }
            base.Dispose(disposing);
        }

        public override void OnDestroy()
        {
            // The null-conditional call covers a fragment whose view was never created. Detaching
            // the adapter drops the recycler view's reference to it.
            mRecyclerView?.SetAdapter(null);
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            mRecyclerView?.SetAdapter(null);
            base.OnDestroyView();
        }
        #endregion
    }
}
