/*
 * Portrait activity for the account-blocked step of the setup wizard, bound to
 * AccountBlockedViewModel through BaseView with the AccountBlockedView layout. For
 * OperationCompany.ENTEGA only, OnCreate reveals a header image and attaches a one-shot
 * global-layout handler to the scroll view. That handler resizes the image to 40% of the screen
 * height through SetHeightPercentageFromScreen, keeping its aspect ratio. It removes the title's
 * top padding if the content would still be taller than the scroll view, and OnDestroy detaches
 * the handler.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using MeltaVo.Droid.Source.Utilities;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.ViewModels.SetupWizard;
using Android.Widget;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Views.Setup
{
    /// <summary>
    /// AdjustResize shrinks the window when the soft keyboard opens, and StateHidden keeps the
    /// keyboard closed on entry.
    /// </summary>
    [Activity(Label = "Account Blocked", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
    public class AccountBlockedView : BaseView<AccountBlockedViewModel>
    {
        LinearLayout page;
        RelativeLayout imageWrapper;
        ImageView imageBackground;
        AppCompatTextView confirmationTitle;
        PrimaryButton continueButton;
        ScrollView scrollView;
        /// <summary>
        /// Set only in the ENTEGA branch, so the resize runs once and only after imageBackground
        /// has been looked up.
        /// </summary>
        bool layoutChanged;
        OperationCompany opco;

        public AccountBlockedView() : base(Resource.Layout.AccountBlockedView)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            opco = CompanyUtils.Current;
            page = FindViewById<LinearLayout>(Resource.Id.accountBlockedView);
            imageWrapper = FindViewById<RelativeLayout>(Resource.Id.imageWrapper);
            confirmationTitle = FindViewById<AppCompatTextView>(Resource.Id.confirmationTitle);
            continueButton = FindViewById<PrimaryButton>(Resource.Id.continueButton);
            scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
            if (opco == OperationCompany.ENTEGA)
            {
                imageWrapper.Visibility = ViewStates.Visible;
                imageBackground = FindViewById<ImageView>(Resource.Id.imageBackground);
                imageBackground.SetBackgroundResource(Resource.Mipmap.confirmation_bg_enteda);
                layoutChanged = true;
                scrollView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
        }

        void OnGlobalLayoutChanged(object sender, System.EventArgs e)
        {
            if (layoutChanged)
            {
                // Cleared before any size change, because setting LayoutParameters leads to
                // further layout passes that would otherwise repeat the resize.
                layoutChanged = false;
                int imageWidth = imageBackground.Width;
                int imageHeight = imageBackground.Height;
                // Ratio of the measured size, e.g. 720/1080 = 0.667; the new width below is the
                // new height divided by it.
                float aspectRatio = (float)imageHeight / (float)imageWidth;

                imageBackground.LayoutParameters.Height = SetHeightPercentageFromScreen(0.4, page);
                imageBackground.LayoutParameters.Width = (int)(imageBackground.LayoutParameters.Height / aspectRatio);


                int scrollViewHeight = scrollView.Height;
                int contentHeight = scrollView.GetChildAt(0).Height;
                // The pixels the image loses are subtracted from the measured content height to
                // estimate the page after the resize; unlike ConfirmationFragment there is no 30%
                // retry, only the padding change.
                int imageSizeDifference = imageHeight - imageBackground.LayoutParameters.Height;
                int heightDifference = contentHeight - imageSizeDifference;
                if (heightDifference > scrollViewHeight)
                {
                    // Top padding goes to 0, while left, right and bottom keep their values.
                    confirmationTitle.SetPadding(confirmationTitle.PaddingLeft, 0, confirmationTitle.PaddingRight, confirmationTitle.PaddingBottom);
                }
            }
        }

        /// <summary>
        /// Same dp round trip as in ConfirmationFragment: screen height in pixels over density,
        /// truncated to whole dp, scaled by percentage, then converted back. For example, 2400 px
        /// at density 2.75 gives 872 dp, and 0.4 of that is 348.8 dp, about 959 px.
        /// </summary>
        int SetHeightPercentageFromScreen(double percentage, View view)
        {
            var displayMetrics = view.Resources.DisplayMetrics;
            var heightInDp = (int)(displayMetrics.HeightPixels / view.Resources.DisplayMetrics.Density);
            var height = heightInDp * percentage;
            var heightPixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)height, displayMetrics);
            return (int)heightPixels;
        }

        protected override void OnDestroy()
        {
            page.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            base.OnDestroy();
        }
    }
}
