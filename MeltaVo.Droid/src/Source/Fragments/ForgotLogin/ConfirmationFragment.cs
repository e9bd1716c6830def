/*
 * Shows the confirmation step of the forgotten-login flow, bound to
 * ForgotLoginConfirmationSubViewModel. OnCreateView looks up the views. When the current
 * OperationCompany is not Daldaren, it also reveals the header image and attaches a one-shot
 * global-layout handler to the scroll view. That handler sizes the image to a share of the screen
 * height through SetHeightPercentageFromScreen while keeping its aspect ratio. If the content
 * would still overflow, it shrinks the image further and gives the title a smaller top padding.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.ForgotLogin;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Source.Fragments.ForgotLogin
{
    public class ConfirmationFragment : MvxBaseFragment<ForgotLoginConfirmationSubViewModel>
    {
        LinearLayout confirmationView;
        RelativeLayout imageWrapper;
        ImageView imageBackground;
        AppCompatTextView confirmationTitle;
        PrimaryButton continueButton;
        ScrollView scrollView;
        /// <summary>
        /// Arms OnGlobalLayoutChanged for a single pass, because GlobalLayout fires on every
        /// layout, including those caused by the handler's own size changes.
        /// </summary>
        bool layoutChanged;
        /// <summary>
        /// Title top padding used when the image drops to 30%, converted once from 10dp to pixels
        /// for the current display density.
        /// </summary>
        int topPadding;

        OperationCompany opco;

        public override int LayoutResource => Resource.Layout.ConfirmationFragment;

        /// <summary>
        /// Every brand except Daldaren shows the header image and gets the one-time resize pass.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            opco = CompanyUtils.Current;
            topPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 10f, Resources.DisplayMetrics);

            confirmationView = RootView.FindViewById<LinearLayout>(Resource.Id.confirmationView);
            imageWrapper = RootView.FindViewById<RelativeLayout>(Resource.Id.imageWrapper);
            confirmationTitle = RootView.FindViewById<AppCompatTextView>(Resource.Id.confirmationTitle);
            continueButton = RootView.FindViewById<PrimaryButton>(Resource.Id.continueButton);
            scrollView = RootView.FindViewById<ScrollView>(Resource.Id.scrollView);
            if (opco != OperationCompany.Daldaren)
            {
                imageWrapper.Visibility = ViewStates.Visible;
                imageBackground = RootView.FindViewById<ImageView>(Resource.Id.imageBackground);
                imageBackground.SetBackgroundResource(Resource.Mipmap.confirmation_bg_daldaren);
                layoutChanged = true;
                // The handler is attached only in this branch, which is also the only place
                // imageBackground is assigned; the flag is already set, so the first layout pass
                // performs the resize.
                scrollView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
            return RootView;
        }

        void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (layoutChanged)
            {
                // Cleared before any size change so that the layouts triggered by the new
                // LayoutParameters do not rerun the resize.
                layoutChanged = false;
                // The measured size from the first layout is read before LayoutParameters change;
                // for example, 1080x720 gives an aspectRatio of 0.667.
                int imageWidth = imageBackground.Width;
                int imageHeight = imageBackground.Height;
                float aspectRatio = (float)imageHeight / (float)imageWidth;

                imageBackground.LayoutParameters.Height = SetHeightPercentageFromScreen(0.4, confirmationView);
                // Width follows the new height through the ratio: a height of 768 px with ratio
                // 0.667 gives 1152 px.
                imageBackground.LayoutParameters.Width = (int)(imageBackground.LayoutParameters.Height / aspectRatio);

                int scrollViewHeight = scrollView.Height;
                int contentHeight = scrollView.GetChildAt(0).Height;
                // Estimates the content height after the resize from the pre-resize measurement:
                // an image going from 900 to 768 px saves 132, so content of 2000 becomes 1868,
                // which still overflows a 1700 px scroll view and sends control into the 30%
                // branch.
                int imageSizeDifference = imageHeight - imageBackground.LayoutParameters.Height;
                int heightDifference = contentHeight - imageSizeDifference;
                if (heightDifference > scrollViewHeight)
                {
                    // Second, smaller attempt at 30% of the screen height, again keeping the
                    // ratio, while the title's top padding is replaced by the 10dp value.
                    imageBackground.LayoutParameters.Height = SetHeightPercentageFromScreen(0.3, confirmationView);
                    imageBackground.LayoutParameters.Width = (int)(imageBackground.LayoutParameters.Height / aspectRatio);

                    confirmationTitle.SetPadding(confirmationTitle.PaddingLeft, topPadding, confirmationTitle.PaddingRight, confirmationTitle.PaddingBottom);
                }
            }
        }

        /// <summary>
        /// Returns the given share of screen height in pixels by going through dp: 1920 px at
        /// density 3 is 640 dp, times 0.4 is 256 dp, back to 768 px. The dp value is truncated to
        /// an int first, so the result can fall slightly short of the exact share.
        /// </summary>
        int SetHeightPercentageFromScreen(double percentage, View view)
        {
            var displayMetrics = view.Resources.DisplayMetrics;
            var heightInDp = (int)(displayMetrics.HeightPixels / view.Resources.DisplayMetrics.Density);
            var height = heightInDp * percentage;
            var heightPixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float)height, displayMetrics);
            return (int)heightPixels;
        }

        public override void OnDestroyView()
        {
            confirmationView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
            // This calls base.OnDestroyView.
            base.OnDestroyView();
        }
    }
}
