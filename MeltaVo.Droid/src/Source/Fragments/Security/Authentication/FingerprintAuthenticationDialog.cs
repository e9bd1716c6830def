/*
 * Shows a full-window fingerprint prompt on top of the Plugin.Fingerprint dialog fragment, taking
 * every string and command from the static PincodeLoginViewModel. OnResume removes dimming, paints
 * the window with the dark background colour, and sizes it to the window width and to the height
 * minus the status bar. On a failed read, the first failure after a resume switches the icon,
 * status and title to the error look. Every failure notifies the view model and shakes the status
 * area. Tapping the backdrop or the cancel button notifies the view model and dismisses.
 */
using AndroidX.AppCompat.Widget;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint.Dialog;
using MeltaVo.Core;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Factories.DrawableFactory;
using Android.OS;
using Android.Views;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Core.ViewModels.Pincode;
using Android.Widget;
using MeltaVo.Droid.Encapsulator.Services;
using System;
using System.Drawing;
using Button = MeltaVo.Droid.Source.Controls.Button;

namespace MeltaVo.Droid.Source.Fragments.Security.Authentication
{
    /// <summary>
    /// Represents the screen for authenticating the user with the fingerprint sensor of their device.
    /// </summary>
    public class FingerprintAuthenticationDialog : FingerprintDialogFragment
    {
        private AppCompatTextView mTitleTextView;

        private AppCompatTextView mExplanationTextView;

        private Button mFingerprintCancelButton;

        private LinearLayout mFingerprintStatusWrapper;

        private ImageView mIconImageView;

        private AppCompatTextView mStatusTextView;

        private LinearLayout mDialog;

        private LinearLayout mBackground;

        /// <summary>
        /// Reset to true on each OnResume, so the error restyle in OnFailedTry happens once per
        /// resume; later failures only notify and shake.
        /// </summary>
        private bool mFirstFail;

        private const int mAnimationSpeed = 500;
        /// <summary>
        /// Static, so it is shared by all instances; SetTexts, OnFailedTry and the cancel handler
        /// dereference it, so it must be assigned before OnCreateView runs.
        /// </summary>
        public static PincodeLoginViewModel ViewModel;

        /// <summary>
        /// Creates a view when the fragment is to be drawn foe the first time.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with attachToRoot false; the dialog framework attaches the returned view
            // itself.
            View view = inflater.Inflate(Resource.Layout.fragment_fingerprint_authentication_dialog, container, false);

            this.mFingerprintCancelButton = view.FindViewById<Button>(Resource.Id.fingerprint_dialog_cancel);
            this.mTitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.fingerprint_title);
            this.mExplanationTextView = view.FindViewById<AppCompatTextView>(Resource.Id.fingerprint_explanation);
            this.mFingerprintStatusWrapper = view.FindViewById<LinearLayout>(Resource.Id.fingerprint_status_wrapper);
            this.mIconImageView = view.FindViewById<ImageView>(Resource.Id.fingerprint_icon);
            this.mStatusTextView = view.FindViewById<AppCompatTextView>(Resource.Id.fingerprint_status);
            this.mDialog = view.FindViewById<LinearLayout>(Resource.Id.dialog);
            mBackground = view.FindViewById<LinearLayout>(Resource.Id.background);

            // The panel gets a rounded-rect background built from the medium background colour and
            // the CornerRadius dimension, via the factory resolved from the dependency container.
            this.mDialog.Background = DependencyUtils.Resolve<IDrawableFactory>().GetRoundedRectDrawable(Context, Resource.Color.Colors_BackgroundMedium, Resource.Dimension.CornerRadius);

            this.SetTexts();

            // Taps on the surrounding background layout take the same path as the cancel button.
            mBackground.Click += this.FingerprintCancelButton_Click;
            mFingerprintCancelButton.Click += this.FingerprintCancelButton_Click;

            return view;
        }

        private void SetTexts()
        {
            this.mTitleTextView.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogNormalTitle;
            this.mExplanationTextView.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogExplanation;
            this.mStatusTextView.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogStatusTextTouch;
            this.mFingerprintCancelButton.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogCancelButton;
        }

        /// <summary>
        /// Perform all tasks that are to be done when the fragment is put into view.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            this.mFirstFail = true;

            // If the dialog, its window or its attributes is missing, all restyling and sizing
            // below is skipped.
            if (this.Dialog != null && this.Dialog.Window != null && this.Dialog.Window.Attributes != null)
            {
                this.Dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);

                var background = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.Colors_BackgroundDark);
                this.Dialog.Window.SetBackgroundDrawable(new ColorDrawable(background));

                var layoutParams = this.Dialog.Window.Attributes;

                var windowMetrics = DisplayUtilities.GetWindowMetrics(this.Dialog.OwnerActivity);

                var statusBarHeight = 0;
                // Looks up the platform dimension by name; GetIdentifier returns 0 when it isn't
                // found, leaving statusBarHeight at 0.
                int resourceId = Context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
                if (resourceId > 0)
                {
                    statusBarHeight = Context.Resources.GetDimensionPixelSize(resourceId);
                }

                int width = windowMetrics.WidthPixels;
                // For example, a 1080×2340 window with a 63 px status bar gives a 1080×2277
                // dialog.
                int height = windowMetrics.HeightPixels - statusBarHeight;

                layoutParams.Width = width;
                layoutParams.Height = height;

                // Assigning Attributes back is what applies the new width and height to the
                // window.
                this.Dialog.Window.Attributes = layoutParams;
            }
        }

        /// <summary>
        /// Fires when another dialog is to put into view.
        /// </summary>
        public override void OnPause()
        {
            // Exceptions from the base OnPause are logged and swallowed, so pausing never
            // propagates them.
            try
            {
                base.OnPause();
            } catch(Exception exception)
            {
                LogTrace.TaggedTrace(nameof(FingerprintAuthenticationDialog), nameof(OnPause), exception);
            }
        }

        public override void OnDestroyView()
        {
            // Handlers are removed after the base teardown; the view references in the fields stay
            // set.
            base.OnDestroyView();

            mBackground.Click -= this.FingerprintCancelButton_Click;

            mFingerprintCancelButton.Click -= this.FingerprintCancelButton_Click;
        }

        /// <summary>
        /// Performs a visual feedback when the user has a failed attempt with
        /// the fingerprint sensor and restarts the listener.
        /// </summary>
        public override void OnFailedTry()
        {
            // The base behaviour runs first; everything below adds visuals and the view-model
            // notification.
            base.OnFailedTry();

            if (this.mFirstFail)
            {
                this.mFirstFail = false;

                if (this.View is ViewGroup viewGroup)
                {
                    // Allows children of the root to draw outside their bounds, e.g. while the
                    // status area is shaken.
                    viewGroup.SetClipChildren(false);
                }

                this.mIconImageView.SetImageResource(Resource.Drawable.IcFingerprintNok);
                var iconColor = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.Colors_StatusRed);
                this.mIconImageView.SetColorFilter(iconColor);

                this.mStatusTextView.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogStatusTextError;

                var statusTextColor = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.Labels_Red);
                this.mStatusTextView.SetTextColor(statusTextColor);

                this.mTitleTextView.Text = FingerprintAuthenticationDialog.ViewModel.AndroidFingerprintDialogTryAgainTitle;

                // Only for this OperationCompany value does the title also take the red label
                // colour.
                if(CompanyUtils.Current == OperationCompany.Arbeidsbureau)
                {
                    this.mTitleTextView.SetTextColor(statusTextColor);
                }
            }

            // A missing command is skipped, but the shake below still runs.
            FingerprintAuthenticationDialog.ViewModel.FingerprintAuthenticationFailCommand?.Execute(null);

            // Runs on every failure, not just the first.
            AnimationUtilities.DoShakeAnimation(this.mFingerprintStatusWrapper, null, FingerprintAuthenticationDialog.mAnimationSpeed, 0);
        }

        private void FingerprintCancelButton_Click(object sender, EventArgs e)
        {
            // The view model is notified before Dismiss, so its command runs while the dialog is
            // still showing.
            FingerprintAuthenticationDialog.ViewModel.CancelAuthenticateWithFingerprintCommand?.Execute(null);

            this.Dismiss();
        }
    }
}
