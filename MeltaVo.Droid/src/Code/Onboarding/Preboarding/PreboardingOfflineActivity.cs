/*
 * Shows the offline preboarding screen, which has a header with a close icon, phone and email list
 * items, and a divider. OnCreate finds these views, binds the back button, its icon and a blocking
 * loader to the view model, and then styles them. The loader stays active while the view model's
 * InitializeTask has not completed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Platforms.Android;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Droid.Code.Common;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Atoms.Dividers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Commands;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Java.IO;
using Android.Icu.Util;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using MileFen.Core;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MeltaVo.Core;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding
{
    [Activity(Label = "PreboardingOfflineActivity", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
    public class PreboardingOfflineActivity : BaseActivity<PreboardingOfflineViewModel>
    {
        private Header _header;
        private NavigationalListItem _navigationalListItemPhone;
        private NavigationalListItem _navigationalListItemEmail;
        private DefaultDivider _divider;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_preboardingexceptionoffline);
            _header = FindViewById<Header>(Resource.Id.headerId);
            _navigationalListItemPhone = FindViewById<NavigationalListItem>(Resource.Id.listitemPhoneId);
            _navigationalListItemEmail = FindViewById<NavigationalListItem>(Resource.Id.listitemEmailId);
            _divider = FindViewById<DefaultDivider>(Resource.Id.dividerId);
            // The views are found before these calls, because each call works on the fields set
            // above.
            SetImages();
            SetDataBinding();
            SetStyling();
        }

        private void SetImages()
        {
        }

        private void SetDataBinding()
        {
            // Created here and driven only by the binding below. Its Active state follows
            // InitializeTask.IsNotCompleted.
            var blockingLoader = new BlockingLoader(this);

            var bindingSet = this.CreateBindingSet<PreboardingOfflineActivity, PreboardingOfflineViewModel>();
            // The left header button runs BackCommand and shows ImageResourceClose as its icon.
            bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose);
            bindingSet.Bind(blockingLoader).For(p => p.Active).To(vm => vm.InitializeTask.IsNotCompleted);
            bindingSet.Apply();
        }

        private void SetStyling()
        {
            // DividerColor is read once, after binding, so later changes to it in the view model
            // do not reach the divider.
            _divider.BackgroundColor = ViewModel.DividerColor;
            _navigationalListItemPhone.RightImageResource = string.Empty;
            _navigationalListItemEmail.RightImageResource = string.Empty;
        }
    }
}
