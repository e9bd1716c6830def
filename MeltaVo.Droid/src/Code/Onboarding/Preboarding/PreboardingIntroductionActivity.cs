/*
 * Shows the preboarding introduction screen: a header made transparent over an image, plus a
 * multi-line list item, with a quick-support dialog and blocking loaders driven by the view model.
 * OnCreate finds the views, creates the loader presenter, applies the bindings, styles the header
 * and builds the dialog. It then hooks a one-time layout pass that sizes the image and pads its
 * container. OnResume and OnPause add and remove the view model and dialog handlers in pairs, and
 * OnResume also sets a full-screen layout flag. OnDestroy detaches the layout listener.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Common;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListItems;
using System;
using System.Collections.Generic;
using Android.Widget;
using MileFen.Droid.Source.Molecules.Loaders;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Extentions;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Common.Models;
using MeltaVo.Core.Model.Support;
using MvvmCross.Platforms.Android.Binding.Views;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding
{
    [Activity(Label = "PreboardingIntroductionActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateAlwaysHidden)]
    public class PreboardingIntroductionActivity : BaseActivity<PreboardingIntroductionViewModel>
    {
        Header _header;
        PrimaryLargeDefaultButton _onboardingButton;
        Container _imageContainer;
        ImageView _imageView;
        ScrollView _scrollView;
        ListItem _remaingTimeListItem;
        /// <summary>
        /// True from OnCreate until the first global layout has sized the image, so
        /// OnGlobalLayoutChanged does its work only once.
        /// </summary>
        bool _layoutChanged;
        private QuickSupportDialog _quickSupportDialog;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private bool _loadingQuickSupportNotCompleted;
        string _hideImage;

        /// <summary>
        /// Bound to LoadingQuickSupportTask.IsNotCompleted and passed to the presenter under the
        /// "LoadingQuickSupport" key. Before the presenter exists, a value is stored but not passed
        /// on.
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

        /// <summary>
        /// Bound to the view model's ImageResource. Only whether it is null, empty or whitespace is
        /// used: OnGlobalLayoutChanged chooses the container's top padding from it.
        /// </summary>
        public string HideImage
        {
            get => _hideImage;
            set
            {
                _hideImage = value;
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_preboarding_introduction_experience);

            _header = FindViewById<Header>(Resource.Id.activity_preboarding_introduction_experience_header);
            _onboardingButton = FindViewById<PrimaryLargeDefaultButton>(Resource.Id.activity_preboarding_introduction_experience_onboarding_button);
            _imageView = FindViewById<ImageView>(Resource.Id.activity_preboarding_introduction_experience_image);
            _scrollView = FindViewById<ScrollView>(Resource.Id.activity_preboarding_introduction_experience_scrollview);
            _remaingTimeListItem = FindViewById<ListItem>(Resource.Id.activity_preboarding_introduction_experience_buttonListItem);
            _imageContainer = FindViewById<Container>(Resource.Id.activity_preboarding_introduction_experience_image_container);


            // Created before SetDataBinding, so the first value pushed to
            // LoadingQuickSupportNotCompleted reaches a presenter.
            if (_blockingLoaderPresenter == null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            }

            SetDataBinding();
            SetStyling();
            SetupQuickSupportDialog();
            // Set before subscribing, so the first layout pass after the views are measured runs
            // the sizing in OnGlobalLayoutChanged.
            _layoutChanged = true;
          
                _scrollView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;

           
            // Post delays reading the help button's absolute rectangle until after the current UI
            // pass, when the button has been laid out.
            _header.NavigationBar.SecondRightImageButton.Post(() => ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.SecondRightImageButton.ToRectangleWithAbsolutePositionInPage());
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;
            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            }

            // LayoutFullscreen lets content lay out behind the status bar, so the transparent
            // header and the image start at the top of the screen. The flag is set again on every
            // resume.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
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

        /// <summary>
        /// The GlobalLayout handler stays attached after its single run and is removed only here.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_scrollView != null)
            {
                _scrollView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            }

        }

        private void SetDataBinding()
        {
            var blockingLoader = new BlockingLoader(this);
            var set = this.CreateBindingSet<PreboardingIntroductionActivity, PreboardingIntroductionViewModel>();
            set.Bind(_header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceHelp);
            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(blockingLoader).For(p => p.Active).To(vm => vm.ShowBlockingLoader);
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);
            // Applied in OnCreate, before the first layout, so HideImage already holds the view
            // model's value when OnGlobalLayoutChanged reads it.
            set.Bind(this).For(v => v.HideImage).To(vm => vm.ImageResource);
            set.Apply();
        }

        private void SetStyling()
        {
            // The header and its divider are made transparent so the image shows through. Both
            // tint states use HeaderButtonColor, so the buttons keep one colour when pressed.
            _header.NavigationBar.Divider.BackgroundColor = System.Drawing.Color.Transparent;
            _header.BackgroundColor = System.Drawing.Color.Transparent;
            _header.NavigationBar.LeftImageButton.ImageTintIdle = ViewModel.HeaderButtonColor;
            _header.NavigationBar.LeftImageButton.ImageTintPressed = ViewModel.HeaderButtonColor;
            _header.NavigationBar.SecondRightImageButton.ImageTintIdle = ViewModel.HeaderButtonColor;
            _header.NavigationBar.SecondRightImageButton.ImageTintPressed = ViewModel.HeaderButtonColor;
            _remaingTimeListItem.MultipleTextLines = true;
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (_layoutChanged)
            {
                // Height follows a 3:2 width-to-height ratio, so a 900 px wide image gets 600 px.
                // A width of 0 gives a height of 0 and skips the extra amount from
                // OpcoOverrideDimension; otherwise its int value is added.
                _imageView.LayoutParameters.Height = (int)(_imageView.Width / 1.5f);
                if (_imageView.LayoutParameters.Height != 0)
                    _imageView.LayoutParameters.Height += (int)new OpcoOverrideDimension(0, 20, 0);
                _imageView.RequestLayout();
                // With no image, the container's top padding is the header height divided by
                // screen density, minus 20. For example, a 168 px header at density 3 gives 56 -
                // 20 = 36. The int cast truncates before the subtraction. With an image, the
                // padding comes from OpcoOverrideDimension.
                if (string.IsNullOrWhiteSpace(HideImage))
                {
                    float paddingTop = (int)((float)_header.Height / _imageContainer.Resources.DisplayMetrics.Density) - 20;
                    _imageContainer.PaddingTop = paddingTop;
                }
                else
                {
                    _imageContainer.PaddingTop = (float)new OpcoOverrideDimension(20, 0, 20);
                }
                // Cleared after one pass, so later layouts, including the one RequestLayout above
                // triggers, do not resize again.
                _layoutChanged = false;
            }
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
            // Dismisses the dialog when the view model announces navigation to the support view.
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Shows the dialog with the view model's title and the reply buttons the open command
            // produced.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // ExecuteAsync is not awaited, so the handler returns at once while the view model
            // closes support.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
