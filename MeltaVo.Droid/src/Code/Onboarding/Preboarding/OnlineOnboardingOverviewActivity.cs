/*
 * Shows the online onboarding timeline as a list and connects a quick-support dialog and blocking
 * loaders to its view model. OnCreate inflates the layout and connects the adapter to the view
 * model's two button commands. It then creates the loader presenter, applies the bindings and
 * builds the dialog, in that order. OnResume and OnPause add and remove the view model and dialog
 * event handlers in pairs, so the dialog reacts to the view model only while the screen is in the
 * foreground. After the first item update that finds a list, the list scrolls to the active
 * timeline step.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Droid.Code.Common;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Onboarding.Online.Overview;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using System;
using System.Collections.Generic;
using MeltaVo.Core.Model.Support;
using MileFen.Droid.Source.Extentions;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding
{
    [Activity(Label = "OnlineOnboardingOverviewActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
    public class OnlineOnboardingOverviewActivity : BaseActivity<OnlineOnboardingOverviewViewModel>
    {
        Header _header;
        ListView _listView;
        TimelineEntityAdapter _timelineEntityAdapter;
        QuickSupportDialog _quickSupportDialog;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private bool _loadingQuickSupportNotCompleted;
        /// <summary>
        /// Bound to LoadingQuickSupportTask.IsNotCompleted. Each set passes the new flag to the
        /// presenter under the "LoadingQuickSupport" key. Because of the null-conditional call, a
        /// value set before the presenter exists is stored but not passed on.
        /// </summary>
        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            set
            {
                _loadingQuickSupportNotCompleted = value;
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_online_overview_timelines);

            _header = FindViewById<Header>(Resource.Id.activity_online_overview_timelines_Header);
            _listView = FindViewById<ListView>(Resource.Id.activity_online_overview_timelines_ListView);
            // The adapter takes the activity's binding context so its rows bind against it. The
            // selector picks a row layout for each timeline entity, and the two commands come
            // straight from the view model so that row buttons run them.
            _timelineEntityAdapter = new TimelineEntityAdapter(BindingContext as IMvxAndroidBindingContext);
            _timelineEntityAdapter.ItemTemplateSelector = new TimelineEntityTemplateSelector();
            _timelineEntityAdapter.ButtonStartSubflowClickCommand = ViewModel.ButtonStartSubflowClickCommand;
            _timelineEntityAdapter.SecondButtonClickCommand = ViewModel.SecondButtonClickCommand;
            _listView.Adapter = _timelineEntityAdapter;

            // Created before SetDataBinding, so the first value the
            // LoadingQuickSupportNotCompleted binding pushes already reaches a presenter.
            if (_blockingLoaderPresenter == null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            }

            SetBehaviour();
            SetDataBinding();
            SetupQuickSupportDialog();

            // Post delays reading the help button's absolute rectangle until after the current UI
            // pass, when the button has been laid out. Inside OnCreate itself the button has no
            // size yet.
            _header.NavigationBar.SecondRightImageButton.Post(() => ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.SecondRightImageButton.ToRectangleWithAbsolutePositionInPage());
            // Subscribed once here. OnItemsUpdated removes itself after it has scanned a list.
            ViewModel.OnItemsUpdated += OnItemsUpdated;

        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers added here are removed in OnPause with the same targets, so repeated resume
            // and pause cycles never stack duplicate handlers.
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;
            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;
            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }

        private void SetBehaviour()
        {
            // The timeline is a fixed list with no empty placeholder, no dividers and no
            // pull-to-refresh.
            _listView.EnableEmptyView = false;
            _listView.ShowDivider = false;
            _listView.EnablePullToRefresh = false;
        }

        private void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<OnlineOnboardingOverviewActivity, OnlineOnboardingOverviewViewModel> set =
                 this.CreateBindingSet<OnlineOnboardingOverviewActivity, OnlineOnboardingOverviewViewModel>();
            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(_header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceHelp);

            // This loader is separate from the presenter's loaders and is switched only by
            // ShowBlockingLoader. The quick-support wait goes through the presenter instead.
            var blockingLoader = new BlockingLoader(this);
            set.Bind(blockingLoader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

            set.Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Outside taps do not close the dialog. Closing goes through CloseDialogRequested,
            // which runs CloseQuickSupportCommand.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }
        
        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // ExecuteAsync is not awaited, so the handler returns at once while the view model
            // closes support.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }

        private void OnItemsUpdated(object sender, EventArgs e)
        {
            // Returning here keeps the handler subscribed, so a later update tries again.
            if (_listView?.Items == null) return;
            // Every active step triggers a scroll, so with several active steps the list ends on
            // the last one.
            foreach (TimelineEntity timelineEntity in _listView.Items)
            {
                if (timelineEntity.ActiveStep)
                {
                    _listView.ScrollToPosition(_listView.Items.GetPosition(timelineEntity));
                }
            }
            // After unsubscribing, only the first update that has items scrolls the list. Later
            // updates leave the scroll position as the user set it.
            ViewModel.OnItemsUpdated -= OnItemsUpdated;
        }


    }
}
