/*
 * Shows the biometric step of a security setup wizard and wires its two buttons to the view
 * model's ActivateAndFinish and DismissAndFinish commands. OnCreateView looks up the views and
 * reads the current operating company once. It then runs three setup steps whose behaviour splits
 * on whether that company is RALRENOR. Outside RALRENOR, the image is swapped and resized on the
 * first global layout, and both buttons are rebuilt in code so that they carry the click handlers.
 * On RALRENOR, a PositionHelper places the activate button above the button bar on every global
 * layout. OnDestroy disposes the helper and detaches the handlers that may have been attached.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MeltaVo.Core;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Helpers;
using MeltaVo.Droid.Source.Utilities;

namespace MeltaVo.Droid.Source.Fragments.Security.Setup
{
    public class FingerprintSetupFragment : MvxBaseFragment<TouchIDWizardSubViewModel>
    {
        public override int LayoutResource => Resource.Layout.FragmentWizardLoginBiometric;

        /// <summary>
        /// Read once from CompanyUtils.Current in OnCreateView; every later branch in this class
        /// compares against this cached value.
        /// </summary>
        private OperationCompany opco;

        private TextView bodyTextView;
        private SecondaryButton activateButton;
        private TertiaryButton notNowButton;
        private int extraPadding;
        private PositionHelper positionHelper;
        private ImageView fingerprintImage;
        /// <summary>
        /// Kept in a field so OnDestroy can detach the same lambda instance; it stays null outside
        /// RALRENOR.
        /// </summary>
        private EventHandler onGlobalLayoutEvent;
        /// <summary>
        /// One-shot flag: it is set when the image handler is subscribed and cleared on the
        /// handler's first run, so the resize happens once even though the handler stays attached.
        /// </summary>
        private bool layoutChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // 30 dp converted to pixels for the current density, for example 60 px at density 2.0;
            // it is used only as the gap passed to PositionHelper.
            extraPadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 30f, Context.Resources.DisplayMetrics);

            bodyTextView = RootView.FindViewById<TextView>(Resource.Id.textViewTouchID);
            // On RALRENOR this inflated button is the one positioned and later unsubscribed;
            // elsewhere it is replaced by a new instance in SetupStylesDependingOnOpco.
            activateButton = RootView.FindViewById<SecondaryButton>(Resource.Id.buttonActivate);

            opco = CompanyUtils.Current;

            SetupFingerprintImageDependingOnOpco();
            SetupStylesDependingOnOpco();
            FixWhiteBackgroundForRALRENOR();

            return RootView;
        }

        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (layoutChanged == true)
            {
                layoutChanged = false;

                // Reads the size from the first layout pass; the ratio keeps the image's
                // proportions when its height is forced.
                int imageWidth = fingerprintImage.Width;
                int imageHeight = fingerprintImage.Height;

                float aspectRatio = imageHeight / (float)imageWidth;

                fingerprintImage.LayoutParameters.Height = SetHeightPercentageFromScreen(0.4, RootView);
                // Example: a 200 px wide, 100 px tall image gives a ratio of 0.5, so a new height
                // of 800 px yields a width of 1600 px.
                fingerprintImage.LayoutParameters.Width = (int) (fingerprintImage.LayoutParameters.Height / aspectRatio);
            }
        }

        /// <summary>
        /// Returns the given fraction of the display height in pixels. The pixel height is
        /// converted to dp, scaled, then converted back, so the result is roughly percentage times
        /// HeightPixels. For example, 2000 px at density 2.5 is 800 dp; 40% of that is 320 dp,
        /// which becomes 800 px. Both casts truncate, so the result can come out a pixel lower.
        /// </summary>
        private int SetHeightPercentageFromScreen(double percentage, View view)
        {
            DisplayMetrics displayMetrics = view.Resources.DisplayMetrics;

            int dpHeight = (int)(displayMetrics.HeightPixels / view.Resources.DisplayMetrics.Density);
            double dpHeightOfView = dpHeight * percentage;

            float pixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, (float) dpHeightOfView, displayMetrics);

            return (int) pixels;
        }

        private void SetupFingerprintImageDependingOnOpco()
        {
            if (this.opco != OperationCompany.RALRENOR)
            {
                fingerprintImage = RootView.FindViewById<ImageView>(Resource.Id.imageFingerprint);
                fingerprintImage.SetImageResource(Resource.Drawable.faceId_icon);
                layoutChanged = true;
                // Resizing waits for a global layout because the view's Width and Height are zero
                // until it has been laid out.
                RootView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
        }

        /// <summary>
        /// Outside RALRENOR, both buttons are removed from the bar and re-created in code with the
        /// original layout params, id and text. Click handlers are attached only to the new
        /// instances, so non-RALRENOR screens get their clicks from here.
        /// </summary>
        private void SetupStylesDependingOnOpco()
        {
            if (opco != OperationCompany.RALRENOR)
            {
                activateButton = RootView.FindViewById<SecondaryButton>(Resource.Id.buttonActivate);
                notNowButton = RootView.FindViewById<TertiaryButton>(Resource.Id.buttonNotNow);

                var buttonBarLayout = RootView.FindViewById<LinearLayout>(Resource.Id.linearLayoutButtonBar);

                var activateButtonLabelLayoutParams = activateButton.LayoutParameters;
                var activateButtonId = activateButton.Id;
                var activateButtonText = activateButton.Text;

                var notNowButtonLabelLayoutParams = notNowButton.LayoutParameters;
                var notNowButtonLabelId = notNowButton.Id;
                var notNowButtonText = notNowButton.Text;

                buttonBarLayout.RemoveView(activateButton);
                buttonBarLayout.RemoveView(notNowButton);

                activateButton = new SecondaryButton(this.Context);
                activateButton.LayoutParameters = activateButtonLabelLayoutParams;
                activateButton.Id = activateButtonId;
                activateButton.Text = activateButtonText;
                activateButton.Clickable = true;
                activateButton.Click += OnActivateButtonClick;

                notNowButton = new TertiaryButton(this.Context);
                notNowButton.LayoutParameters = notNowButtonLabelLayoutParams;
                notNowButton.Id = notNowButtonLabelId;
                notNowButton.Text = notNowButtonText;
                notNowButton.Clickable = true;
                notNowButton.Click += OnNotNowButtonClick;
                // Only the new not-now button gets an explicit gravity: its text is centred
                // vertically and aligned right.
                notNowButton.SetGravity(GravityFlags.CenterVertical | GravityFlags.Right);

                buttonBarLayout.AddView(activateButton);
                buttonBarLayout.AddView(notNowButton);
            }
            else
            {
                // On RALRENOR the buttons are left as inflated, and only the body text takes the
                // theme's colorTextMain.
                var fontColor = ThemeUtilities.ObtainThemeColor(this.Context, Resource.Attribute.colorTextMain);
                bodyTextView.SetTextColor(fontColor);
            }
        }

        private void FixWhiteBackgroundForRALRENOR()
        {
            if (this.opco == OperationCompany.RALRENOR)
            {
                LinearLayout buttonBarLayout = RootView.FindViewById<LinearLayout>(Resource.Id.linearLayoutButtonBar);
                // Kept in a field because OnDestroy disposes it.
                positionHelper = new PositionHelper(buttonBarLayout, RootView);

                // Placed once right away with extraPadding as the gap, then again after every
                // global layout so the placement follows later layout passes.
                positionHelper.SetViewOnTopOfOtherView(activateButton, extraPadding);

                onGlobalLayoutEvent = (sender2, e2) =>
                {
                    positionHelper.SetViewOnTopOfOtherView(activateButton, extraPadding);
                };


                RootView.ViewTreeObserver.GlobalLayout += onGlobalLayoutEvent;
            }
        }
        private void OnActivateButtonClick(object sender, EventArgs e)
        {
            ViewModel.ActivateAndFinish.Execute();
        }

        private void OnNotNowButtonClick(object sender, EventArgs e)
        {
            ViewModel.DismissAndFinish.Execute();
        }

        /// <summary>
        /// Cleanup happens in OnDestroy, not OnDestroyView. Removing a handler that was never
        /// added, or a null handler, has no effect. notNowButton is set only on non-RALRENOR
        /// screens, which is why it is null-checked.
        /// </summary>
        public override void OnDestroy()
        {
            if (positionHelper != null)
            {
                positionHelper.Dispose();
            }

            if (RootView != null)
            {
                RootView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
                RootView.ViewTreeObserver.GlobalLayout -= onGlobalLayoutEvent;
            }

            activateButton.Click -= OnActivateButtonClick;
            if (notNowButton != null)
            {
                notNowButton.Click -= OnNotNowButtonClick;
            }
            base.OnDestroy();
        }
    }
}
