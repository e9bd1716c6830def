/*
 * Hosts tabbed signing pages in a lockable view pager under a shared header, and binds the
 * header's colours, back button and help button to SignTabBarViewModel. The help button's
 * on-screen rectangle is handed to the view model once the button has been laid out. When the view
 * model raises its success event with reply buttons, a quick-support dialog opens, and it closes
 * again when the view model navigates to the support view. While the quick-support task runs, a
 * blocking loader stays on screen. View-model and dialog events are subscribed in OnResume and
 * unsubscribed in OnPause, so handlers fire only while the screen is in the foreground.
 */
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.TabBar
{
    [Activity(Label = "SignTabBarActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SignTabBarActivity : BaseTabBarActivity<SignTabBarViewModel>
    {
        // Private constants.

        // Private static properties.

        // Private properties.

        private Header _header;
        private QuickSupportDialog _quickSupportDialog;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        /// <summary>
        /// Mirrors the view model's LoadingQuickSupportTask.IsNotCompleted through the binding set,
        /// and its setter turns the blocking loader on or off.
        /// </summary>
        private bool _loadingQuickSupportNotCompleted;
        private Color _headerBackgroundColor;

        // Constructor.

        // Public static properties.

        // Public properties.

        public bool LoadingQuickSupportNotCompleted
        {
            get { return _loadingQuickSupportNotCompleted; }
            set
            {
                _loadingQuickSupportNotCompleted = value;
                // Each change forwards the new flag under the "LoadingQuickSupport" key, so true
                // shows the blocking loader and false releases it. Any change made before OnCreate
                // creates the presenter is skipped by the null check.
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                _headerBackgroundColor = value;
                // Writes straight to _header with no null check, so this binding only works
                // because OnCreate finds the header before SetDataBinding applies the bindings.
                _header.BackgroundColor = _headerBackgroundColor;
            }
        }

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        // Protected properties.

        // Public static methods.

        // Public methods.

        public void AddScrollEffectToHeaderContent(object listView)
        {
            // Public so that callers can attach their own scrollable view. OnPause removes the
            // effect, so it has to be attached again after each resume.
            _header?.AddScrollEffectToHeaderContent(listView);
        }

        public void RemoveScrollEffectToHeader()
        {
            _header?.RemoveScrollEffectToHeaderContent();
        }

        // Internal and protected methods.

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.sign_tab_bar_activity);
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.activity_sign_tab_bar_view_pager);
            _header = FindViewById<Header>(Resource.Id.sign_tab_bar_activity_header);
            // The presenter receives a factory rather than a loader, so it builds the
            // BlockingLoader itself when it needs one.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            // Posting defers the measurement until the button has been laid out, because reading
            // its absolute position straight away in OnCreate would not yet reflect its final
            // place on the page.
            _header.NavigationBar.FirstRightImageButton.Post(()
                =>
            {
                ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
            // The dialog must exist before the first OnResume, because that is where its
            // CloseDialogRequested event gets subscribed.
            SetupQuickSupportDialog();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each += here is paired with a -= in OnPause, so repeated resume and pause cycles
            // never stack duplicate handlers.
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
            RemoveScrollEffectToHeader();
        }

        // Private static methods.

        // Private methods.

        private void SetDataBinding()
        {
            BindingContext.CreateBindingSet<SignTabBarActivity, SignTabBarViewModel>()
                .Bind(this).For(v => v.HeaderBackgroundColor).To(vm => vm.HeaderBackgroundColor)
                .Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted)
                .Bind(_header).For(v => v.EndBackgroundColor).To(vm => vm.HeaderEndBackgroundColor)
                .Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand)
                .Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack)
                .Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu)
                .Bind(_header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp)
                .Bind(_header.NavigationBar).For(v => v.DividerBackgroundColor).To(vm => vm.DividerColor)
                .Bind(_header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor)
            .Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touching outside cannot dismiss the dialog, so it closes through
            // CloseDialogRequested or through the dismissal in OnWillSupportToSupportView.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        // Event handlers.

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<Core.Model.Support.SupportUserReplyButton> buttons)
        {
            // The title comes from the view model, while the reply buttons come from the event
            // arguments of that particular success event.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // The close request is sent to the view model's command rather than dismissing the
            // dialog here, so the view model decides what closing does.
            ViewModel?.CloseQuickSupportCommand?.Execute();
        }

        // Others.
    }
}
