/*
 * Hosts the support conversation screen. It sets up a vertical RecyclerView with a
 * smooth-scrolling layout manager and creates a SupportAdapter wired to view model callbacks. It
 * then binds the adapter's conversation and button lists and a blocking loader to the view model
 * through an MvvmCross binding set. The adapter's animation states are written to the saved-state
 * bundle as two JSON dictionaries, read back on recreation and handed to the adapter constructor.
 * Lifecycle overrides pause, resume and dispose the adapter's animations, and the view model's
 * MessageAdded event scrolls to the last row.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear;
using MeltaVo.Droid.Source.Widgets;
using System;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Views.Support
{
    [Activity(Label = "Support View", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan | SoftInput.StateHidden)]
    public class SupportView : BaseView<SupportViewModel>
    {
        #region Members

        private IBlockingLoader _blockingLoader;
        private RecyclerView _recyclerView;
        private SupportAdapter _supportAdapter;
        private SmoothScrollingLinearLayoutManager _layoutManager;
        private AutoSizingHeaderWidgetView _headerWidgetView;
        /// <summary>
        /// Resolved when the activity is constructed; saving and restoring are skipped when it is
        /// null.
        /// </summary>
        private readonly IMvxJsonConverter _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
        /// <summary>
        /// Filled either from restored data before the adapter is built, or from the adapter's
        /// entries when state is saved.
        /// </summary>
        private Dictionary<int, SupportState> _messageAnimationState = null;
        private Dictionary<int, SupportState> _actionAnimationState = null;
        
        #endregion

        #region Constructor

        public SupportView()
            : base(Resource.Layout.SupportViewLayout)
        {
        }
        #endregion

        #region Lifecycle overrides

        #region OnCreate
        /// <summary>
        /// Saved states are read before the adapter is constructed because they are constructor
        /// arguments. Bindings are applied after SetAdapter, so the first conversation assignment
        /// reaches a live adapter and consumes its restore flag.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            _blockingLoader = new BlockingLoader(this);
            _headerWidgetView = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.headerWidgetView);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.Focusable = true;
            _recyclerView.FocusableInTouchMode = true;
            _recyclerView.Clickable = true;
            _recyclerView.DescendantFocusability = DescendantFocusability.BeforeDescendants;
            _layoutManager = new SmoothScrollingLinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _layoutManager.SmoothScrollSpeed = 150;

            _recyclerView.SetLayoutManager(_layoutManager);

            // Restores only when the activity is recreated with saved data and the view model is
            // not new, so the saved ids refer to the conversation still held by the view model.
            if (bundle != null && RestoredData != null && _jsonConverter != null && !ViewModel.IsNewViewModel)
            {
                if (RestoredData.ContainsKey("_messageAnimationState"))
                {
                    var data = RestoredData.GetString("_messageAnimationState");
                    if (!string.IsNullOrEmpty(data))
                    {
                        _messageAnimationState = _jsonConverter.DeserializeObject<Dictionary<int, SupportState>>(data);
                    }
                }
                if (RestoredData.ContainsKey("_actionAnimationState"))
                {
                    var data = RestoredData.GetString("_actionAnimationState");
                    if (!string.IsNullOrEmpty(data))
                    {
                        _actionAnimationState = _jsonConverter.DeserializeObject<Dictionary<int, SupportState>>(data);
                    }
                }
            }
            // ScrollDown goes to the adapter as the scroll action, which it passes to contact
            // action holders.
            _supportAdapter = new SupportAdapter(ViewModel.ExecuteAnimationFinished, ViewModel.ExecuteActionAnimationFinished, ViewModel.ActionDelegate, ScrollDown, _messageAnimationState, _actionAnimationState, this, ViewModel);

            _recyclerView.SetAdapter(_supportAdapter);
            _recyclerView.AddItemDecoration(new StickyButtonsItemDecoration());
            // A null animator turns off RecyclerView's default insert and change animations.
            _recyclerView.SetItemAnimator(null);


            ViewModel.MessageAdded += MessageAdded;

            var set = this.CreateBindingSet<SupportView, SupportViewModel>();
            // Button rows and conversation rows are pushed into the adapter's setters, which issue
            // the RecyclerView notifications.
            set.Bind(_supportAdapter).For(ad => ad.ButtonItems).To(vm => vm.Buttons);
            set.Bind(_supportAdapter).For(ad => ad.ConversationItems).To(vm => vm.ConversationItems);
            set.Bind(_blockingLoader).For(ad => ad.Active).To(vm => vm.IsLoaderVisible);
            set.Apply();

            SetClickHandlers();
        }
        #endregion

        #region OnSaveInstanceState
        /// <summary>
        /// Splits the adapter's animation entries by Type into message and action dictionaries
        /// keyed by item Id; entries of any other type are left out. Both are stored as JSON
        /// strings under the same keys OnCreate reads back.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            if(_supportAdapter.AnimationData != null)
            {
                _messageAnimationState = new Dictionary<int, SupportState>();
                _actionAnimationState = new Dictionary<int, SupportState>();
            }
            foreach (var data in _supportAdapter.AnimationData)
            {
                switch (data.Type)
                {
                    case ViewHolderType.Message:
                        _messageAnimationState.Add(data.Id, data.State);
                        break;
                    case ViewHolderType.Action:
                        _actionAnimationState.Add(data.Id, data.State);
                        break;
                }
            }
            if (_jsonConverter != null && _messageAnimationState != null && _actionAnimationState != null)
            {
                var messageAnimationString = _jsonConverter.SerializeObject(_messageAnimationState);
                outState.PutString("_messageAnimationState", messageAnimationString);
                var actionAnimationString = _jsonConverter.SerializeObject(_actionAnimationState);
                outState.PutString("_actionAnimationState", actionAnimationString);
            }

            base.OnSaveInstanceState(outState);
        }
        #endregion

        #region OnDestroy
        protected override void OnDestroy()
        {
            // Unsubscribed first so a late MessageAdded cannot scroll a destroyed view; adapter
            // animations are disposed after the base call.
            ViewModel.MessageAdded -= MessageAdded;
            base.OnDestroy();
            if (_headerWidgetView != null)
            {
                _headerWidgetView.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            }
            _supportAdapter.CustomDispose();
        }
        #endregion

        #region ScrolDown
        private void ScrollDown()
        {
            // 225 dp converted to pixels for this screen; at a density of 2.0 that scrolls 450 px.
            int dp = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 225.0f, this.Resources.DisplayMetrics);
            _recyclerView.SmoothScrollBy(0, dp);
        }
        #endregion

        #region MessageAdded
        private void MessageAdded(object sender, EventArgs e)
        {
            // Scrolls to the last row, which is the button row when buttons are shown; Math.Max
            // keeps position 0 when the adapter is empty.
            _recyclerView.SmoothScrollToPosition(Math.Max(0, _supportAdapter.ItemCount - 1));
        }
        #endregion

        #region OnPause
        protected override void OnPause()
        {
            // Animations are paused before the base call here and resumed after it in OnResume.
            _supportAdapter.OnPause();
            base.OnPause();
        }
        #endregion

        #region OnResume
        protected override void OnResume()
        {
            base.OnResume();
            _supportAdapter.OnResume();
        }
        #endregion

        #endregion

        #region OnClicks

        private void SetClickHandlers()
        {
            // Removing before adding keeps one subscription even if this runs more than once.
            _headerWidgetView.OnLeftButtonClicked -= OnHeaderLeftButtonClicked;
            _headerWidgetView.OnLeftButtonClicked += OnHeaderLeftButtonClicked;
        }

        private async void OnHeaderLeftButtonClicked(object sender, EventArgs e)
        {
            // Runs the view model's back command with no parameter.
            await ViewModel?.BackCommand?.ExecuteAsync(null);
        }

        #endregion
    }
}
