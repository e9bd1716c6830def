/*
 * Shows the preboarding intro screen, which has a header, three styled step list items with body
 * containers, and a quick-support dialog. OnCreate finds the views and styles them. It then binds
 * the header buttons, the background colour and a blocking loader to the view model, and finally
 * creates the dialog. Between OnResume and OnPause the activity listens to view model events. A
 * successful quick-support open shows the dialog with its reply buttons, and a pending navigation
 * to support dismisses it. The dialog's close request runs the view model's close command.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using MvvmCross.Platforms.Android.Views;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MeltaVo.Droid.Code.Onboarding.Preboarding.TabBar;
using System;
using System.Collections.Generic;
using Android.Views;
using MileFen.Core.Definitions.Molecules.Loaders;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Extentions;
using MeltaVo.Core;
using MvvmCross.Binding.Bindings.Target;
using Android.Graphics.Drawables;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Core.Common.Models;
using MileFen.Core.Colors;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding
{
    /// <summary>
    /// Locked to portrait. The soft keyboard starts hidden, and the window resizes when the
    /// keyboard appears.
    /// </summary>
    [Activity(Label = "PreboardingIntroStepsActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class PreboardingIntroStepsActivity : BaseActivity<PreboardingIntroStepsViewModel>
    {
        private Header _header;
        private PrimaryLargeDefaultButton _onboardingButton;
        private Container _containerSign;
        private Container _containerCheckId;
        private Container _containerTerms;
        private ListItem _listItemIDCheck; 
        private ListItem _listItemTerms;
        private ListItem _listItemSign;
        private Container _containerTextFieldIDCheckBody;
        private Container _containerTextFieldTermsBody;
        private Container _containerTextFieldSignBody;

        /// <summary>
        /// Created once in OnCreate. It is shown and dismissed only from the view model event
        /// handlers further down.
        /// </summary>
        private QuickSupportDialog _quickSupportDialog;
        /// <summary>
        /// Built on the first OnCreate with a factory that makes a BlockingLoader for this
        /// activity. The LoadingQuickSupportNotCompleted setter drives it.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private System.Drawing.Color _pageBackgroundColor;
        /// <summary>
        /// Mirrors LoadingQuickSupportTask.IsNotCompleted through the binding.
        /// </summary>
        private bool _loadingQuickSupportNotCompleted;

        /// <summary>
        /// Shared layout for the step containers: no padding and a spacing override. SetStyling
        /// applies it to the three step containers, and other classes in the assembly can also call
        /// it.
        /// </summary>
        internal static void ApplyStepContainerLayout(Container container)
        {
            container.Padding = 0;
            container.Spacing = new OpcoOverrideDimension(0, 5, 0);
        }

        public System.Drawing.Color PageBackgroundColor
        {
            get => _pageBackgroundColor;
            // Set by the binding from the view model. The value is always stored, but it reaches
            // the header only on a set made after the header has been found.
            set
            {
                _pageBackgroundColor = value;
                if (_header != null)
                {
                    _header.BackgroundColor = PageBackgroundColor;
                }
            }

        }

        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            // Each set forwards the state to the presenter under the fixed key
            // "LoadingQuickSupport". It is true while the quick-support task runs and false once
            // it finishes. The null-conditional skips the call if the presenter does not exist
            // yet.
            set
            {
                _loadingQuickSupportNotCompleted = value;
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_preboardingintrosteps);

            _header = FindViewById<Header>(Resource.Id.headerId);
            _onboardingButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.loginButtonId);
            _listItemIDCheck = FindViewById<ListItem>(Resource.Id.listitemIdCheckId);
            _listItemTerms = FindViewById<ListItem>(Resource.Id.listitemTermsId);
            _listItemSign = FindViewById<ListItem>(Resource.Id.listitemSignId);
            _containerTextFieldIDCheckBody = FindViewById<Container>(Resource.Id.containerTextFieldIDCheckBodyId);
            _containerTextFieldTermsBody = FindViewById<Container>(Resource.Id.containerTextFieldTermsBodyId);
            _containerTextFieldSignBody = FindViewById<Container>(Resource.Id.containerTextFieldBodyId);
            _containerCheckId = FindViewById<Container>(Resource.Id.containerCheckIdId);
            _containerSign = FindViewById<Container>(Resource.Id.containerSignId);
            _containerTerms = FindViewById<Container>(Resource.Id.containerTermsId);

            // The presenter must exist before SetDataBinding, because applying the binding
            // immediately pushes the current loading flag into LoadingQuickSupportNotCompleted.
            if (_blockingLoaderPresenter == null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            }
            // Order matters here. Every view must be found before styling and binding touch it,
            // and the dialog must exist before OnResume subscribes to its close event.
            SetStyling();
            SetDataBinding();
            SetupQuickSupportDialog();

            // Posted to the view's queue so the rectangle is read after layout, when the help
            // button has its final size and page position. The view model receives it as
            // CoordinatesAndSizeTriggeringView.
            _header.NavigationBar.SecondRightImageButton.Post(() => { ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.SecondRightImageButton.ToRectangleWithAbsolutePositionInPage(); });
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and removed in OnPause. They therefore fire only while
            // the activity is in the foreground, and repeated resumes never add them twice.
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

        private void SetDataBinding()
        {
            // Binds the help button to CommandShowActionMenu and the back button to BackCommand,
            // along with both icons, the page colour and the quick-support loading flag.
            var bindingSet = this.CreateBindingSet<PreboardingIntroStepsActivity, PreboardingIntroStepsViewModel>();
            bindingSet.Bind(_header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            bindingSet.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceHelp);
            bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            bindingSet.Bind(this).For(v => v.PageBackgroundColor).To(vm => vm.PageBackgroundColor);
            bindingSet.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);
            bindingSet.Apply();
        }

        private void SetStyling()
        {
            _header.NavigationBar.Divider.BackgroundColor = System.Drawing.Color.Transparent;
            // All three step titles share the same text settings: size 25, a 1.15 line-height
            // scale and -1 kerning.
            _listItemIDCheck.TextField.TextSize = 25;
            _listItemIDCheck.TextField.LineHeightScaleForTextSize = (Single)1.15;
            _listItemIDCheck.TextField.Kerning = -1;
            _listItemTerms.TextField.TextSize = 25;
            _listItemTerms.TextField.LineHeightScaleForTextSize = (Single)1.15;
            _listItemTerms.TextField.Kerning = -1;
            _listItemSign.TextField.TextSize = 25;
            _listItemSign.TextField.LineHeightScaleForTextSize = (Single)1.15;
            _listItemSign.TextField.Kerning = -1;
            // Each body container has its spacing and padding cleared first, then a left inset of
            // 30 set afterwards, so only the left edge is indented.
            _containerTextFieldIDCheckBody.Spacing = 0;
            _containerTextFieldIDCheckBody.Padding = 0;
            _containerTextFieldIDCheckBody.PaddingLeft = 30;
            _containerTextFieldTermsBody.Spacing = 0;
            _containerTextFieldTermsBody.Padding = 0;
            _containerTextFieldTermsBody.PaddingLeft = 30;
            _containerTextFieldSignBody.Spacing = 0;
            _containerTextFieldSignBody.Padding = 0;
            _containerTextFieldSignBody.PaddingLeft = 30;

            ApplyStepContainerLayout(_containerTerms);
            ApplyStepContainerLayout(_containerSign);
            ApplyStepContainerLayout(_containerCheckId);


            // Only for OperationCompany._aldaRia do the step titles switch to the medium font
            // style. Otherwise they keep the style from the layout.
            if (CompanyUtils.Current == OperationCompany._aldaRia)
            {
                _listItemIDCheck.TextField.FontStyle = MileFen.Core.Enums.FontStyle.Medium;
                _listItemTerms.TextField.FontStyle = MileFen.Core.Enums.FontStyle.Medium;
                _listItemSign.TextField.FontStyle = MileFen.Core.Enums.FontStyle.Medium;
            }
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touches outside the dialog do not close it. It closes only through
            // CloseDialogRequested or a Dismiss call.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            // Dismissed before the view model navigates to the support view, so the dialog is not
            // left open over this screen.
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Shows the dialog with the view model's title and the reply buttons carried by the
            // event. If no view model is set, the title passed is null.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // Hands closing over to the view model. The command is started without being awaited,
            // so this handler returns at once.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
