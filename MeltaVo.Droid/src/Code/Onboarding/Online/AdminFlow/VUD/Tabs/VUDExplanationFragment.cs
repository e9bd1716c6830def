/*
 * Shows the explanation tab: a list with a body-text cell followed by the chapters, and a footer
 * holding a continue button that stays hidden until the list's scroll detector fires. OnCreateView
 * finds the views, builds the adapter, applies bindings and adds the scroll listener, then
 * restores footer visibility and the scroll position from saved state. The saved position is
 * applied in the global-layout handler, once the list has been laid out. OnSaveInstanceState
 * writes the same two keys that RestoreInstance reads, and OnDestroyView detaches both listeners.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.adminflow.vud.tabs.VUDExplanationFragment")]
    [MvxViewPagerFragmentPresentation(ActivityHostViewModelType = typeof(VUDTabBarViewModel), ViewPagerResourceId = Resource.Id.viewPager)]
    public class VUDExplanationFragment : BaseTabFragment<VUDExplanationSubViewModel>
    {
        private const string _restoreKeyFooterVisible = "FooterVisible";
        private const string _restoreKeyListViewVisibleItemIndex = "ListViewVisibleItemIndex";
        private View _rootView;
        private ListView _listView;
        private PrimaryLargeDefaultButton _buttonContinue;
        private Container _containerFooter;
        private ScrolledToBottomDetector _scrollDetector;
        private bool _loadingNotCompleted;
        /// <summary>
        /// True only between RestoreInstance and the layout handler that applies the saved scroll
        /// position; OnCreateView also checks it to decide whether the footer starts hidden.
        /// </summary>
        private bool _restored = false;
        private int _visibleItemIndexToScrollTo = 0;

        /// <summary>
        /// Bound to the loader task's IsNotCompleted. The setter passes each value to the host
        /// activity's blocking loader under this view model's name, and when the host is any other
        /// activity it only stores the value.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is VUDTabBarActivity vudTabBarActivity)
                {
                    vudTabBarActivity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(VUDExplanationSubViewModel));
                }
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.VUD_explanation_page, null);
            _listView = _rootView.FindViewById<ListView>(Resource.Id.VUDExplanationListView);
            _buttonContinue = _rootView.FindViewById<PrimaryLargeDefaultButton>(Resource.Id.VUDExplanationContinueButton);
            _containerFooter = _rootView.FindViewById<Container>(Resource.Id.VUDExplanationFooterContainer);
            // On a fresh view the footer starts hidden; RestoreInstance below overrides that from
            // saved state when there is any.
            if (!_restored)
            {
                _containerFooter.IsHidden = true;
            }

            // The body text is read once here, so later changes to ViewModel.BodyText do not reach
            // the list's first cell.
            VudListViewAdapter adapter = new VudListViewAdapter(BindingContext as IMvxAndroidBindingContext, ViewModel.BodyText);
            _listView.Adapter = adapter;
            
            SetDataBinding();
            SetBehaviour();
            
            RestoreInstance(savedInstanceState);
            
            _listView.ViewTreeObserver.GlobalLayout += OnListViewRendered;
            return _rootView;
        }

        /// <summary>
        /// Runs on every global layout. While a restore is pending it waits 250 ms and then scrolls
        /// to the saved row on the UI thread; Activity?. skips the scroll if the fragment is no
        /// longer attached by then. The flag is cleared after that wait, or at once when no restore
        /// is pending.
        /// </summary>
        private async void OnListViewRendered(object sender, EventArgs e)
        {
            if (_restored)
            {
                await Task.Delay(250);
                Activity?.RunOnUiThread(() =>
                {
                    _listView.GetLayoutManager().ScrollToPosition(_visibleItemIndexToScrollTo);
                });
            }
            _restored = false;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var footerIsVisible = !_containerFooter.IsHidden;
            outState.PutBoolean(_restoreKeyFooterVisible, footerIsVisible);
            
            // The cast assumes the list uses a LinearLayoutManager; any other layout manager type
            // throws here.
            LinearLayoutManager layoutManager = (LinearLayoutManager) _listView.GetLayoutManager();
            int visibleItemIndex = layoutManager.FindFirstVisibleItemPosition();
            outState.PutInt(_restoreKeyListViewVisibleItemIndex, visibleItemIndex);
            
            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstance(Bundle savedInstanceState)
        {
            // Values are read from RestoredData rather than from the bundle passed in. Both must
            // be non-null, otherwise the defaults set in OnCreateView stay.
            if (savedInstanceState == null || RestoredData == null)
            {
                return;
            }
            
            bool footerSelected = RestoredData.GetBoolean(_restoreKeyFooterVisible);
            _containerFooter.IsHidden = !footerSelected;

            _visibleItemIndexToScrollTo = RestoredData.GetInt(_restoreKeyListViewVisibleItemIndex);
            _restored = true;
        }
        
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The detector is dropped along with the view, so a recreated view gets a new one from
            // SetBehaviour.
            if (_listView != null)
            {
                _listView.ViewTreeObserver.GlobalLayout -= OnListViewRendered;
                _listView.RemoveOnScrollListener(_scrollDetector);
                _scrollDetector = null;
            }
        }

        private void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<VUDExplanationFragment, VUDExplanationSubViewModel> bindingSet =
                this.CreateBindingSet<VUDExplanationFragment, VUDExplanationSubViewModel>();
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
            bindingSet
                .Bind(_buttonContinue)
                .For(v => v.IsDisabled)
                .To(vm => vm.TermsAccepted)
                .WithConversion(InversedBooleanValueConverter.ConverterName, null);
            
            bindingSet.Apply();
        }
        
        private void SetBehaviour()
        {
            // The action only ever shows the footer. Within this class only OnCreateView and
            // RestoreInstance hide it, so once revealed it stays visible for this view.
            _scrollDetector = new ScrolledToBottomDetector
            {
                Action = () =>
                {
                    if (_containerFooter.IsHidden)
                    {
                        _containerFooter.IsHidden = false;
                    }
                }
            };
            _listView.AddOnScrollListener(_scrollDetector);
        }
    }
}
