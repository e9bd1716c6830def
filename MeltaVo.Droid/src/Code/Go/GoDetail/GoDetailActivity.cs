/*
 * Shows the detail screen for one job, whose content, map marker, bottom sheets, header colours
 * and call-button visibility are all bound to GoDetailViewModel properties, and which also shows a
 * week-by-week cluster list. OnCreate looks up the views, hooks the map touch events and the
 * cluster adapter, applies the bindings and then the header scroll effect, and on first creation
 * arranges a one-time scroll to the top. It does that scroll from a global-layout listener,
 * attached directly if the scroll view is already in the window or, if not, once it is attached. A
 * blocking loader stays active while any of three view-model tasks runs, and the back button is
 * ignored during that time. OnDestroy and Dispose detach the handlers and adapter and dispose the
 * loader.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Core.Widget;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.GoDetail;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Go.GoDetail.Adapters;
using MeltaVo.Droid.Extensions;
using MileFen.Droid.Source.Atoms.LocationMaps;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using static Android.Views.View;

namespace MeltaVo.Droid.Code.Go.GoDetail
{
    /// <summary>
    /// The screen is locked to portrait and resizes for the soft keyboard, which starts hidden.
    /// </summary>
    [Activity(Label = "Go detail", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class GoDetailActivity : BaseActivity<GoDetailViewModel>
    {
        private NestedScrollView _scrollView;
        private Container _containerContent;
        private SecondarySmallDefaultButton _callButton;
        private LocationMap _locationMap;
        private SingleTextButtonBottomSheet _bottomSheet;
        private ListItemSingleTextButtonBottomSheet _listItemSingleTextButtonBottomSheet;
        private TextImageBottomSheet _textImageBottomSheet;
        private Header _header;
        private ListView _clusterListView;
        private GoClusterWeeksAdapter _adapter;
        /// <summary>
        /// Number of global-layout passes still to skip before the scroll reset runs; each skipped
        /// pass lowers it by one.
        /// </summary>
        private int _listResized;
        private BlockingLoader _blockingLoader;
        private bool _isCallButtonHidden;

        /// <summary>
        /// Bound one-way from IsCallDeskButtonHidden, so the setter runs when the binding set is
        /// applied. It reads _callButton, so the binding must only be applied after OnCreate has
        /// found that view.
        /// </summary>
        public bool IsCallButtonHidden
        {
            get => _isCallButtonHidden;
            set
            {
                _isCallButtonHidden = value;
                // Gone rather than Invisible, so the hidden button takes no layout space.
                _callButton.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
                _callButton.UpdateMarginIfNeeded(5);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.GoDetailActivity);

            _blockingLoader = new BlockingLoader(this);
            _scrollView = FindViewById<NestedScrollView>(Resource.Id.scroll_view);
            _containerContent = FindViewById<Container>(Resource.Id.container_content);
            _callButton = FindViewById<SecondarySmallDefaultButton>(Resource.Id.callButton);
            _bottomSheet = FindViewById<SingleTextButtonBottomSheet>(Resource.Id.go_detail_bottomsheet);
            _listItemSingleTextButtonBottomSheet = FindViewById<ListItemSingleTextButtonBottomSheet>(Resource.Id.go_list_item_bottomsheet);
            _textImageBottomSheet = FindViewById<TextImageBottomSheet>(Resource.Id.textImageBottomSheet);
            // The map is a fragment, not a view, so it is found through the support fragment
            // manager.
            _locationMap = (LocationMap)SupportFragmentManager.FindFragmentById(Resource.Id.locationMap);
            _header = FindViewById<Header>(Resource.Id.go_task_detail_header);
            _clusterListView = FindViewById<MileFen.Droid.Source.Molecules.ListViews.ListView>(Resource.Id.cluster_list_view);

            _locationMap.TouchUp += OnLocationMapTouchUp;
            _locationMap.TouchDown += OnLocationMapTouchDown;
            // Uses 'as', so the adapter gets null if the binding context is not an Android binding
            // context.
            _adapter = new GoClusterWeeksAdapter(BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext);
            _clusterListView.Adapter = _adapter;
            var callButton = FindViewById<Container>(Resource.Id.detailsSection);
            // Keeps the left, top and right margins of the details section and sets its bottom
            // margin to -10.
            if (callButton.LayoutParameters is ViewGroup.MarginLayoutParams margin)
            {
                margin.SetMargins(
                    margin.LeftMargin,
                    margin.TopMargin,
                    margin.RightMargin,
                    -10);
            }

            // Bindings come before SetBehaviour, and both come after every view field is set,
            // because the bindings write straight into those views.
            SetDataBinding();
            SetBehaviour();

            // register event after method OnCreate to prevent global layout call at the beginning
            if (bundle == null)
            {
                // initializing listener in ViewTreeObserver that will be used to fix scroll position when ListView is resized
                if (_scrollView.IsAttachedToWindow)
                {
                    // listen for global layout change when list view is attached
                    _scrollView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
                }
                else
                {
                    // if the view is not attached, subscribe to know when the view will be attached
                    _scrollView.ViewAttachedToWindow += OnScrollViewAttachedToWindow;
                }
            }
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<GoDetailActivity, GoDetailViewModel>();

            set
                .Bind(_bottomSheet.FirstTextButton)
                .For(x => x.Text)
                .To((GoDetailViewModel vm) => vm.SubscribeButtonText);

            set
                .Bind(_bottomSheet.FirstTextButton)
                .For(x => x.IsAlternative)
                .To((GoDetailViewModel vm) => vm.ButtonIsAlternative);

            set
                .Bind(_bottomSheet.FirstTextButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.SubscribeCommand);

            set
                .Bind(_locationMap)
                .For(v => v.LocationMarker)
                .To(vm => vm.LocationMarkerJob);

            // The content container stays hidden while GoJob is null or empty.
            set
                .Bind(_containerContent)
                .For(p => p.IsHidden)
                .To((GoDetailViewModel vm) => vm.GoJob)
                .WithConversion<NullOrEmptyToTrueValueConverter>();

            // The three tasks are combined into one binding on the Active property, so the loader
            // shows while any of them is still running.
            set
                .Bind(_blockingLoader)
                .For(p => p.Active)
                .ByCombining("Or",
                    vm => vm.LoaderTaskGoJob.IsNotCompleted,
                    vm => vm.InitializeTask.IsNotCompleted,
                    vm => vm.LoaderTaskContinueOnboarding.IsNotCompleted);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.FirstTextButtonText)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingOngoingButtonText);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.FirstTextButtonCommand)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingCommand);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.ListItemText)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingOngoingext);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.ListItemImage)
                .To((GoDetailViewModel vm) => vm.ImageResourcePendingStartedOnboarding);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.ListItemImageColor)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingListItemImageColor);

            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.ListItemTextColor)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingListItemTextColor);

            // This sheet shows while onboarding is in progress; the text-and-image sheet below
            // shows while onboarding is requested. Each visibility is bound separately.
            set
                .Bind(_listItemSingleTextButtonBottomSheet)
                .For(v => v.Visibility)
                .To((GoDetailViewModel vm) => vm.IsOnboardingInProgress)
                .WithConversion(BooleanToVisibleValueConverter.Name);

            set
                .Bind(_textImageBottomSheet)
                .For(v => v.TextFieldText)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingNotStartedText);

            set
                .Bind(_textImageBottomSheet)
                .For(v => v.ImageViewResource)
                .To((GoDetailViewModel vm) => vm.PendingOnboardingNotStartedImageResource);

            set
                .Bind(_textImageBottomSheet)
                .For(v => v.Visibility)
                .To((GoDetailViewModel vm) => vm.IsOnboardingRequested)
                .WithConversion(BooleanToVisibleValueConverter.Name);

            // Binds the activity itself, so the view-model flag reaches the call button through
            // the IsCallButtonHidden setter.
            set
                .Bind(this)
                .For(f => f.IsCallButtonHidden)
                .To((GoDetailViewModel p) => p.IsCallDeskButtonHidden);

            set
                .Bind(_header)
                .For(p => p.BackgroundColor)
                .To((GoDetailViewModel vm) => vm.HeaderColor);

            set
                .Bind(_header.NavigationBar)
                .For(p => p.TextAndButtonTintColor)
                .To((GoDetailViewModel vm) => vm.NavigationTextColor);

            set
                .Bind(_header.NavigationBar)
                .For(p => p.DividerBackgroundColor)
                .To((GoDetailViewModel vm) => vm.DividerColor);

            set
                .Bind(_header)
                .For(v => v.EndBackgroundColor)
                .To((GoDetailViewModel vm) => vm.HeaderEndBackgroundColor);

            set.Apply();
        }

        private void SetBehaviour()
        {
            // Add scroll effect to the header content
            _header.AddScrollEffectToHeaderContent(_scrollView);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null checks allow for OnCreate failing before these fields were set.
            if (_locationMap != null)
            {
                _locationMap.TouchUp -= OnLocationMapTouchUp;
                _locationMap.TouchDown -= OnLocationMapTouchDown;
            }

            if (_clusterListView != null)
                _clusterListView.Adapter = null;
        }

        public override void OnBackPressed()
        {
            // Back is swallowed while the loader's Active binding is true, that is while any of
            // the three tasks is still running.
            if (_blockingLoader.Active)
                return;
            base.OnBackPressed();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null-conditional so a second Dispose call does nothing; the field is cleared
                // after disposal.
                _blockingLoader?.Dispose();
                _blockingLoader = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method called when global layout changed
        /// Happens multiple times when, the list view is "attached" on the view tree, or it's size change but we antecipate
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            // While the skip counter is positive, the pass only lowers it by one and leaves the
            // scroll position as it is. For example, with 2 the first two passes only count down
            // and the third scrolls.
            if (_listResized > 0)
            {
                _listResized -= 1;
                return;
            }

            // disable scroll to bottom to set the scroll to the top by the visibility binding
            _scrollView.ScrollTo(0, 0);

            // unsubscribe the event to avoid chasing to the last item
            if (sender is ViewTreeObserver treeObserver && treeObserver.IsAlive)
            {
                // An observer that is no longer alive must not be used, which is why IsAlive is
                // checked. Removing the handler makes the reset happen once rather than on every
                // later layout.
                treeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }
        }

        /// <summary>
        /// Method that is called when <see cref="_scrollView"/> is attached to the window
        /// </summary>
        /// <param name="sender">View that was attached to the window</param>
        /// <param name="e">Event arguments</param>
		private void OnScrollViewAttachedToWindow(object sender, ViewAttachedToWindowEventArgs e)
        {
            // The handler removes itself, so it runs on the first attach only. It then subscribes
            // on the attached view's own tree observer, which is valid now that the view is in the
            // window.
            e.AttachedView.ViewAttachedToWindow -= OnScrollViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }

        // Google maps behaviour
        private void OnLocationMapTouchUp(object sender, EventArgs e)
        {
            // Lets the scroll view intercept touches again once the finger leaves the map.
            _scrollView.RequestDisallowInterceptTouchEvent(false);
        }

        private void OnLocationMapTouchDown(object sender, EventArgs e)
        {
            // While a finger is down on the map, the scroll view must not intercept the gesture,
            // so drags move the map instead of scrolling the page.
            _scrollView.RequestDisallowInterceptTouchEvent(true);
        }
    }
}
