/*
 * Shows the expense-submit screen: it inflates the layout, binds the header, the submit button and
 * the attachment list to the view model, and shows a blocking loader while the initialize or
 * submit task is running. A weak subscription to the bound Attachments collection sets a flag on
 * each change. The next layout change of the scroll view reads that flag: if the scroll range
 * grew, it scrolls down by 70% of the growth. A LayoutTransition animates sibling moves only
 * around attachment updates, and is switched off again a short time after each transition ends.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using Android.Animation;
using AndroidX.Core.Widget;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.ExpensesSubmit;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Utilities;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.InputFields;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.BottomSheets.SingleTextButtonBottomSheets;
using ListView = MileFen.Droid.Source.Molecules.ListViews.ListView;

namespace MeltaVo.Droid.Code.Expenses.ExpensesSubmit
{
    [Activity(
        Label = "ExpensesSubmitActivity",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize)]
    public class ExpensesSubmitActivity : BaseActivity<ExpensesSubmitViewModel>
    {
        /// <summary>
        /// Created in OnCreate before the bindings are applied; each task setter passes its own key
        /// string to Request.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private NestedScrollView _scrollView;
        /// <summary>
        /// Last measured scroll range in pixels, found by GetScrollRange; each layout change
        /// compares against it and then replaces it.
        /// </summary>
        private int _scrollRange;

        /// <summary>
        /// Subscription to the current Attachments collection; it is disposed when the collection
        /// is replaced or the activity detaches.
        /// </summary>
        private IDisposable _subscription;

        private FinanceInputField _amountInputField;

        private LayoutTransition _layoutTransition;
        /// <summary>
        /// Milliseconds; used both as the ChangeAppearing duration and as the delay before that
        /// type is disabled again.
        /// </summary>
        private const long _layoutTransitionDuration = 300;
        /// <summary>
        /// Set by OnAttachmentsChanged and cleared by the next layout change, so each collection
        /// change triggers at most one auto-scroll.
        /// </summary>
        private bool _updatingAttachments = false;

        public MvxObservableCollection<ExpensesAttachment> Attachments
        {
            get => _attachments;
            // The old subscription is dropped first, so a replaced collection no longer raises
            // change flags; a null value leaves no subscription.
            set
            {
                _attachments = value;

                // Ensure that the observable collection is being observed
                _subscription?.Dispose();
                _subscription = null;

                _attachments = value;

                if (_attachments != null)
                {
                    // The subscription is weak, so the collection does not keep this activity
                    // alive through the handler.
                    _subscription = _attachments.WeakSubscribe(OnAttachmentsChanged);
                }
            }
        }
        private MvxObservableCollection<ExpensesAttachment> _attachments;

        public bool InitializeTaskNotCompleted
        {
            get => _initializeTaskNotCompleted;
            set
            {
                _initializeTaskNotCompleted = value;
                // Runs on every binding update, so the loader follows the task state both ways.
                _blockingLoaderPresenter?.Request(_initializeTaskNotCompleted, "Initialize");
            }
        }
        private bool _initializeTaskNotCompleted;

        public bool SubmitTaskNotCompleted
        {
            get => _submitTaskNotCompleted;
            set
            {
                _submitTaskNotCompleted = value;
                _blockingLoaderPresenter?.Request(_submitTaskNotCompleted, "Submit");
            }
        }
        private bool _submitTaskNotCompleted;

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // After detach, further collection changes no longer set the update flag.
            _subscription?.Dispose();
            _subscription = null;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_expenses_submit);

            // The presenter gets a factory, so a loader is built for this activity only when one
            // is requested.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            _amountInputField = FindViewById<FinanceInputField>(Resource.Id.expenses_submit_amount_input);
            _scrollView = FindViewById<NestedScrollView>(Resource.Id.expenses_submit_scroll_container);
            var header = FindViewById<Header>(Resource.Id.expenses_submit_header);
            var button = FindViewById<BottomSheetSingleTextButton>(Resource.Id.expenses_submit_bottom_sheet);
            var _ = FindViewById<DefaultDivider>(Resource.Id.expenses_submit_list_divider);
            var __ = FindViewById<DefaultDivider>(Resource.Id.expenses_submit_divider);
            var list = FindViewById<ListView>(Resource.Id.expenses_submit_list);
            _scrollView.LayoutChange += OnScrollviewLayoutChange;
            // Read before the first layout pass, when view heights are normally still 0, so the
            // first real layout change sets the working baseline.
            _scrollRange = GetScrollRange();

            _layoutTransition = new LayoutTransition();
            // After a transition ends, ChangeAppearing is turned off again after the same delay,
            // so only attachment-driven layout changes animate other views moving.
            _layoutTransition.EndTransition += (object sender, LayoutTransition.EndTransitionEventArgs e) =>
            {
                _scrollView.PostDelayed(() =>
                {
                    _layoutTransition.DisableTransitionType(LayoutTransitionType.ChangeAppearing);
                }, _layoutTransitionDuration);
            };
            // Starts disabled; OnAttachmentsChanged enables it just before the list changes.
            _layoutTransition.DisableTransitionType(LayoutTransitionType.ChangeAppearing);
            _layoutTransition.EnableTransitionType(LayoutTransitionType.Appearing);
            _layoutTransition.EnableTransitionType(LayoutTransitionType.Disappearing);
            _layoutTransition.SetDuration(LayoutTransitionType.ChangeAppearing, _layoutTransitionDuration);
            _scrollView.LayoutTransition = _layoutTransition;

            list.EnablePullToRefresh = false;
            list.EnableLoadMore = false;
            list.EnableEmptyView = false;
            list.ItemAnimationStyle = ListViewItemAnimationStyle.FadeAndSlideToTop;

            // The four view-model commands go to every row so that row buttons act on their own
            // attachment.
            var adapter = new ExpensesSubmitAttachmentAdapter(BindingContext as IMvxAndroidBindingContext, ViewModel.PreviewExpensesAttachmentCommand, ViewModel.RetryUploadExpensesAttachmentCommand, ViewModel.CancelUploadExpensesAttachmentCommand, ViewModel.DeleteExpensesAttachmentCommand);
            list.Adapter = adapter;

            var set = this.CreateBindingSet<ExpensesSubmitActivity, ExpensesSubmitViewModel>();
            set.Bind(header.NavigationLeftImageButton).For("Click").To(vm => vm.BackCommand);
            set.Bind(header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(button.LeftTextButton).For(x => x.Text).To(vm => vm.SubmitButtonText);
            set.Bind(button.LeftTextButton).For(v => v.ClickCommand).To(vm => vm.SubmitClickedCommand);
            set.Bind(button.LeftTextButton).For(x => x.IsDisabled).To(vm => vm.SubmitButtonDisabled);

            // These bindings target this activity's properties, so their setters handle
            // subscribing and showing the loader.
            set.Bind(this).For(p => p.Attachments).To(vm => vm.Attachments);
            set.Bind(this).For(p => p.InitializeTaskNotCompleted).To(vm => vm.InitializeTask.IsNotCompleted);
            set.Bind(this).For(p => p.SubmitTaskNotCompleted).To(vm => vm.SubmitTask.IsNotCompleted);

            // Apply pushes the current view-model values, so the property setters run here for the
            // first time.
            set.Apply();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        private void OnScrollviewLayoutChange(object sender, View.LayoutChangeEventArgs e)
        {
            int newScrollRange = GetScrollRange();
            // Scrolls only when the range grew because of an attachment update; shrinking or
            // unrelated layout changes, such as the keyboard resizing, only update the baseline.
            if (_updatingAttachments && newScrollRange > _scrollRange)
            {
                // Adapter size update, scroll to the bottom
                int yDelta = newScrollRange - _scrollRange;
                // Scrolls by 70% of the growth. Example: range 400 to 600 gives a yDelta of 200,
                // which scrolls by 140 px.
                int newVelocity = (int)((yDelta - 0.3 * yDelta));

                _scrollView.SmoothScrollBy(0, newVelocity);
            }

            _scrollRange = newScrollRange;
            _updatingAttachments = false;
        }

        private int GetScrollRange()
        {
            int scrollRange = 0;
            if (_scrollView.ChildCount > 0)
            {
                View child = _scrollView.GetChildAt(0);
                // Scrollable distance is the child height minus the inner height. Example: child
                // 1500, scroll view 1000, padding 20 and 30 gives 1500 - 950 = 550; shorter
                // content gives 0.
                scrollRange = Math.Max(0, child.Height
                      - (_scrollView.Height - _scrollView.PaddingBottom
                             - _scrollView.PaddingTop));
            }
            return scrollRange;
        }

        private void OnAttachmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Add, Remove and Replace turn on ChangeAppearing, so the rest of the content
                // slides instead of jumping; Reset only sets the flag; Move clears it.
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    _layoutTransition.EnableTransitionType(LayoutTransitionType.ChangeAppearing);
                    _updatingAttachments = true;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    _updatingAttachments = true;
                    break;
                default:
                    _updatingAttachments = false;
                    break;
            }
        }

        private void OnAmountInputFieldFocusChanged(object sender, bool hasFocus)
        {
            // Hides the keyboard only when focus is lost, not when it is gained.
            if (!hasFocus)
            {
                _amountInputField?.HideKeyboard(this);
            }
        }
    }
}
