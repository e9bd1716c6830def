/*
 * Shows a password re-entry screen for VerificationWizardSubViewModel. The username field is shown
 * disabled, and the password field hides the keyboard when it loses focus or on any editor action.
 * When the view model reports an expired token, the password block's top padding moves onto the
 * parent layout. The profile picture starts as a tinted placeholder and is replaced on each
 * OnStart when the view model has image data. ViewModel.ViewType is written to the saved-instance
 * bundle under a fixed key and read back from RestoredData when the view is recreated.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MeltaVo.Droid.Encapsulator.Services;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Utilities;
using EditText = Android.Widget.EditText;
using MvvmCross.Platforms.Android.Binding.Views;
using Refractored.Controls;
using static Android.Gms.Common.Apis.GoogleApiClient;
using static Xamarin.Essentials.Permissions;

namespace MeltaVo.Droid.Source.Fragments.Security.Authentication.Account
{
    [Register("meltavo.droid.source.fragments.security.authentication.account.VerificationFragment")]
    public class VerificationFragment : MvxBaseFragment<VerificationWizardSubViewModel>
    {
        /// <summary>
        /// Bundle key shared by OnSaveInstanceState and OnCreateView; changing it stops values
        /// saved under the old key from being restored.
        /// </summary>
        private const string RestorableViewTypeOrigin = "__VerificationViewTypeOrigin";
        public override int LayoutResource => Resource.Layout.view_wizard_verification;

        private DefaultEditText mPasswordField;

        private DefaultEditText mUsernameField;

        private CircleImageView mProfilePictureImageView;

        private int profilePictureBorderWidth;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // 2 dp in pixels, e.g. 6 px at density 3.0; used as the picture border only once a
            // real bitmap is shown.
            this.profilePictureBorderWidth = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, this.Resources.DisplayMetrics);

            this.mPasswordField = RootView.FindViewById<DefaultEditText>(Resource.Id.password_field);
            this.mPasswordField.FocusChange += this.FocusChanged;
            this.mPasswordField.Typeface = Android.Graphics.Typeface.SansSerif;

            this.mUsernameField = RootView.FindViewById<DefaultEditText>(Resource.Id.username_field);
            // Disabled, so the username is displayed but cannot be edited.
            this.mUsernameField.Enabled = false;

            var verificationPasswordBlock = RootView.FindViewById<LinearLayout>(Resource.Id.extendedPasswordEditTexts);

            // The block's top padding is zeroed and the parent's top padding is replaced (not
            // increased) by the old value; e.g. a 24 px block padding becomes a 24 px parent
            // padding.
            if (ViewModel.IsTokenExpired)
            {
                var paddingTopOfVerificationBLock = verificationPasswordBlock.PaddingTop;
                verificationPasswordBlock.SetPadding(verificationPasswordBlock.PaddingLeft, 0, verificationPasswordBlock.PaddingRight, verificationPasswordBlock.PaddingBottom);

                var parentLinearLayout = RootView.FindViewById<LinearLayout>(Resource.Id.parentLinearLayout);

                parentLinearLayout.SetPadding(parentLinearLayout.PaddingLeft, paddingTopOfVerificationBLock, parentLinearLayout.PaddingRight, parentLinearLayout.PaddingBottom);
            }

            this.mPasswordField.EditorAction += PasswordImeActionPerformed;

            var tintColor = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.Brand_Secondary);

            mProfilePictureImageView = RootView.FindViewById<CircleImageView>(Resource.Id.profile_picture_image_view);
            // The brand tint stays until SetProfilePicture clears it for a decoded picture.
            mProfilePictureImageView.SetColorFilter(tintColor);

            // Apply any available restored state
            if(null != savedInstanceState && null != RestoredData && null != ViewModel)
            {
                // Restore the view type that was saved with the instance state
                var restorableViewTypeOrigin = RestoredData.GetString(VerificationFragment.RestorableViewTypeOrigin);
                // An empty or missing stored value leaves the view model's current ViewType
                // untouched.
                if(false == String.IsNullOrEmpty(restorableViewTypeOrigin))
                {
                    ViewModel.ViewType = restorableViewTypeOrigin;
                }
            }

            return RootView;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Nothing is written when ViewType is empty, matching the restore side, which ignores
            // empty strings.
            if (null != ViewModel && false == String.IsNullOrEmpty(ViewModel.ViewType))
            {
                outState.PutString(VerificationFragment.RestorableViewTypeOrigin, ViewModel.ViewType);
            }

            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Hides the keyboard for every editor action, whatever its ActionId.
        /// </summary>
        private void PasswordImeActionPerformed(object sender, TextView.EditorActionEventArgs e)
        {
            KeyboardUtilities.HideKeyboard(mPasswordField, this.Context);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Runs on every start, so returning to the fragment decodes ProfilePictureData again.
            this.SetProfilePicture();
        }

        private void SetProfilePicture()
        {
            if(null != ViewModel && null != mProfilePictureImageView && ViewModel.HasProfilePicture)
            {
                // 350 by 350 are passed as the target size; a null result leaves the tinted
                // placeholder in place.
                var bitmap = ImageUtilities.DecodeByteArray(ViewModel.ProfilePictureData, 350, 350);

                if(null != bitmap)
                {
                    mProfilePictureImageView.ClearColorFilter();
                    mProfilePictureImageView.SetImageBitmap(bitmap);
                    mProfilePictureImageView.BorderWidth = this.profilePictureBorderWidth;
                }
            }
        }

        private void FocusChanged(object sender, View.FocusChangeEventArgs args)
        {
            // Only losing focus hides the keyboard; gaining focus leaves it to the system.
            if(!args.HasFocus)
            {
                KeyboardUtilities.HideKeyboard(mPasswordField, this.Context);
            }
        }

        private void ProceedButtonClicked(object sender, EventArgs e)
        {
            KeyboardUtilities.HideKeyboard(mPasswordField, this.Context);
        }
    }
}
