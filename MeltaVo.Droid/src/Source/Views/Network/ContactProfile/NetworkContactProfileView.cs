/*
 * Shows a network contact's profile: header actions, LinkedIn and description, message, call and
 * mail buttons tinted by availability, and rows for current and past work locations. OnCreate
 * resolves the views and subscribes to the header and PropertyChanged events. OnStart subscribes
 * to OnProfileUpdated and runs the reload command; OnViewModelDataLoaded then styles and reveals
 * the layout. Styling and work rows are built only on the first load that has a profile, tracked
 * by _isFirstTime, while the header save icon is refreshed on every such load. OnDestroy removes
 * the handlers added in OnCreate and OnStart.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using MeltaVo.Core.ViewModels.Network;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using System;

namespace MeltaVo.Droid.Source.Views.Network.ContactProfile
{
    [Activity(Label = "Network contact profile view", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class NetworkContactProfileView : BaseView<NetworkContactProfileViewModel>
    {
        private AutoSizingHeaderWidgetView _header;
        private AppCompatTextView _linkedInTextView;
        private AppCompatTextView _descriptionTextView;
        private AppCompatTextView _contactProfileMessage;
        private AppCompatTextView _contactProfileCall;
        private AppCompatTextView _contactProfileMail;
        private LinearLayout _linkedInWrapper;
        private LinearLayout _messageImageWrapper;
        private LinearLayout _callImageWrapper;
        private LinearLayout _mailImageWrapper;
        private LinearLayout _currentWorkDotLayout;
        private LinearLayout _pastWorkDotLayout;
        private LinearLayout _contactProfileLayout;
        private ContentCardView _contactProfileCard;
        private LinearLayout _contactProfileDisciplineStringlist;
        private LinearLayout _contactProfileOfferToNetworkStringList;
        private LinearLayout _contactProfileExpectFromNetworkStringList;
        private Drawable _circleDrawableMessage;
        private Drawable _circleDrawablePhone;
        private Drawable _circleDrawableEmail;
        /// <summary>
        /// Set to false after the first load with a non-null profile, so later loads do not add the
        /// work rows again.
        /// </summary>
        private bool _isFirstTime = true;

        public NetworkContactProfileView() : base(Resource.Layout.network_contact_profile_view)
        {
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            _header = FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.headerWidgetView);
            // Both header handlers are removed again in OnDestroy.
            _header.OnLeftButtonClicked += OnLeftHeaderButtonClicked;
            _header.OnSecondRightButtonClicked += OnSecondRightHeaderButtonClicked;

            _contactProfileLayout = FindViewById<LinearLayout>(Resource.Id.contactProfileLayout);
            // Hidden until a profile loads; SetStylesBasedOnState makes it visible.
            _contactProfileLayout.Visibility = ViewStates.Gone;

            _linkedInTextView = FindViewById<AppCompatTextView>(Resource.Id.linkedInText);
            _descriptionTextView = FindViewById<AppCompatTextView>(Resource.Id.contactProfileDescription);
            _linkedInWrapper = FindViewById<LinearLayout>(Resource.Id.linkedInImageWrapper);
            // Both stay hidden unless the loaded profile has a description or a LinkedIn value.
            _descriptionTextView.Visibility = ViewStates.Gone;
            _linkedInWrapper.Visibility = ViewStates.Gone;

            // Must run before the wrappers below get their backgrounds, because it creates the
            // drawables they use.
            StyleCircleDrawable();

            _messageImageWrapper = FindViewById<LinearLayout>(Resource.Id.messageImageWrapper);
            _contactProfileMessage = FindViewById<AppCompatTextView>(Resource.Id.contactProfileMessage);
            _callImageWrapper = FindViewById<LinearLayout>(Resource.Id.callImageWrapper);
            _contactProfileCall = FindViewById<AppCompatTextView>(Resource.Id.contactProfileCall);
            _mailImageWrapper = FindViewById<LinearLayout>(Resource.Id.mailImageWrapper);
            _contactProfileMail = FindViewById<AppCompatTextView>(Resource.Id.contactProfileMail);
            // Backgrounds are set once. Later tinting changes these same drawable objects, so the
            // wrappers update without being set again.
            _messageImageWrapper.SetBackground(_circleDrawableMessage);
            _callImageWrapper.SetBackground(_circleDrawablePhone);
            _mailImageWrapper.SetBackground(_circleDrawableEmail);
            _currentWorkDotLayout = FindViewById<LinearLayout>(Resource.Id.currentWorkingLocationLayout);
            _pastWorkDotLayout = FindViewById<LinearLayout>(Resource.Id.prevWorkingLocationLayout);
            _contactProfileCard = FindViewById<ContentCardView>(Resource.Id.contactProfileCard);
            _contactProfileOfferToNetworkStringList = FindViewById<LinearLayout>(Resource.Id.contactProfileOfferToNetworkStringList);
            _contactProfileDisciplineStringlist = FindViewById<LinearLayout>(Resource.Id.contactProfileDisciplineStringlist);
            _contactProfileExpectFromNetworkStringList = FindViewById<LinearLayout>(Resource.Id.contactProfileExpectFromNetworkStringList);

            // Only show save contact option if it's not the profile of the current logged in user
            ToggleSaveContactHeaderOptionVisibility(ViewModel != null && ViewModel.IsCurrentUserProfile);
            // Later changes of the profile, the contact or the current-user flag are handled in
            // OnModelPropertyChanged.
            SetupModelDependentToggles();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscribes before reloading so that an update raised during the reload reaches
            // OnViewModelDataLoaded.
            ViewModel.OnProfileUpdated += OnViewModelDataLoaded;
            ViewModel.ReloadNetworkContactProfileCommand.Execute();
        }

        /// <summary>
        ///     Setup dependent toggles which depend on static data of the model
        /// </summary>
        private void SetupModelDependentToggles()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += OnModelPropertyChanged;
            }
        }

        /// <summary>
        ///     Teardown dependent toggles which depend on static data of the model.
        /// </summary>
        private void TeardownModelDependentToggles()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnModelPropertyChanged;
            }
        }

        private void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                switch (e.PropertyName)
                {
                    // A new profile or contact recomputes which contact buttons accept clicks.
                    case nameof(NetworkContactProfileViewModel.NetworkProfile):
                    case nameof(NetworkContactProfileViewModel.NetworkContact):
                        ToggleContactButtonClickableness();
                        break;
                    case nameof(NetworkContactProfileViewModel.IsCurrentUserProfile):
                        ToggleSaveContactHeaderOptionVisibility(ViewModel.IsCurrentUserProfile);
                        break;
                }
            }
        }

        /// <summary>
        ///     Toggles the visibility of the save contact header option.
        /// </summary>
        /// <param name="hide"> Whether or not the option should be hidden.</param>
        private void ToggleSaveContactHeaderOptionVisibility(bool hide)
        {
            if (_header != null)
            {
                // Hides or shows the whole group of right-side header buttons at once.
                _header.RightIconButtonsWrapper.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>
        ///     Toggles clickableness of the contact button based on the viewmodel data
        /// </summary>
        private void ToggleContactButtonClickableness()
        {
            // Message needs only a profile; call needs a non-empty Mobile and mail a non-empty
            // Email. These match the active and inactive tints chosen in SetStylesBasedOnState.
            var enableMessage = ViewModel != null && ViewModel.NetworkProfile != null;
            _messageImageWrapper.Clickable = enableMessage;

            var enableCall = ViewModel != null &&
                             ViewModel.NetworkProfile != null &&
                             !string.IsNullOrEmpty(ViewModel.NetworkProfile.Mobile);
            _callImageWrapper.Clickable = enableCall;

            var enableMail = ViewModel != null &&
                             ViewModel.NetworkProfile != null &&
                             !string.IsNullOrEmpty(ViewModel.NetworkProfile.Email);
            _mailImageWrapper.Clickable = enableMail;
        }

        /// <summary>
        ///     OnViewModelDataLoaded event
        ///     Shows the contact profile layout once loading is finished
        /// </summary>
        private void OnViewModelDataLoaded(object sender, EventArgs e)
        {
            // A load without a profile changes nothing, and the first-time flag stays set for the
            // next load.
            var networkContactProfile = ViewModel.NetworkProfile;
            if (networkContactProfile != null)
            {
                // Runs on every load that has a profile, so the icon follows the current IsLocal
                // value.
                SecondRightIconStyle();

                if (_isFirstTime)
                {
                    // Only on the first load. Later loads skip the styling and the work rows,
                    // which would otherwise be appended a second time.
                    ViewModel.SetVisibilityValues();
                    SetStylesBasedOnState(networkContactProfile);
                    CreateDotViews(networkContactProfile.WorkExperienceCurrent, networkContactProfile.WorkExperiencePast,
                        _currentWorkDotLayout, _pastWorkDotLayout);
                }

                _isFirstTime = false;
            }
        }

        /// <summary>
        ///     OnViewModel execute UpdateLocalContact
        /// </summary>
        private void OnSecondRightHeaderButtonClicked(object sender, System.EventArgs e)
        {
            // Only runs the command; the header icon is restyled by SecondRightIconStyle when a
            // profile load arrives.
            ViewModel.UpdateLocalContactCommand.Execute();
        }
        private async void OnLeftHeaderButtonClicked(object sender, System.EventArgs e)
        {
            await ViewModel?.BackCommand?.ExecuteAsync();
        }

        /// <summary>
        ///     Override image with exception
        /// </summary>
        private void SecondRightIconStyle()
        {
            // Starts from the unsaved add-contact icon and swaps in the saved variant when the
            // profile is local. Either icon is tinted with the primary theme color using SrcAtop,
            // which colors only the icon's opaque pixels.
            var overrideSecondImage = ContextCompat.GetDrawable(this, Resource.Drawable.Nav_AddContact);
            var themeColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.lanvevexPrimaryColor);

            if (ViewModel.NetworkProfile.IsLocal)
            {
                overrideSecondImage = ContextCompat.GetDrawable(this, Resource.Drawable.Nav_AddContactSaved);
            }

            overrideSecondImage.SetColorFilter(themeColor, PorterDuff.Mode.SrcAtop);
            _header.IconSecondRight = overrideSecondImage;
        }

        //Style contact container circle
        private void StyleCircleDrawable()
        {
            var activeColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.lanvevexPrimaryColor);
            // Each GetDrawable call yields its own Drawable object, one for each action wrapper;
            // SetStylesBasedOnState tints them later.
            _circleDrawableMessage = ContextCompat.GetDrawable(this, Resource.Drawable.circle_background);
            _circleDrawablePhone = ContextCompat.GetDrawable(this, Resource.Drawable.circle_background);
            _circleDrawableEmail = ContextCompat.GetDrawable(this, Resource.Drawable.circle_background);
        }

        /// <summary>
        ///     Set item styles based on NetworkProfile data
        /// </summary>
        private void SetStylesBasedOnState(Core.Model.Network.NetworkProfile networkProfile)
        {
            var inactiveColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.lanvevexInactiveColor);
            var activeColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.lanvevexPrimaryColor);

            // Reveals the content that OnCreate hid.
            _contactProfileLayout.Visibility = ViewStates.Visible;

            if (!string.IsNullOrEmpty(networkProfile.LinkedIn))
            {
                _linkedInWrapper.Visibility = ViewStates.Visible;
                _linkedInTextView.Text = networkProfile.LinkedinLabelText;
            }

            if (!string.IsNullOrEmpty(networkProfile.Description))
            {
                _descriptionTextView.Visibility = ViewStates.Visible;
                _descriptionTextView.Text = networkProfile.Description;
            }

            // Set color for circle drawables based on their state
            SetColorFilter(_circleDrawableMessage, networkProfile != null ? activeColor : inactiveColor);
            // Example: a profile with an empty Mobile and a set Email gives an inactive phone
            // circle and an active mail circle. The call text is greyed out and the mail text uses
            // the dark color.
            SetColorFilter(_circleDrawablePhone,
                string.IsNullOrEmpty(networkProfile?.Mobile) ? inactiveColor : activeColor);
            SetColorFilter(_circleDrawableEmail,
                string.IsNullOrEmpty(networkProfile?.Email) ? inactiveColor : activeColor);

            // Contact profile actions textviews at bottom
            SetContactProfileTextColorBasedOnState(_contactProfileMessage, networkProfile != null);
            SetContactProfileTextColorBasedOnState(_contactProfileCall,
                !string.IsNullOrEmpty(networkProfile?.Mobile));
            SetContactProfileTextColorBasedOnState(_contactProfileMail,
                !string.IsNullOrEmpty(networkProfile?.Email));
        }

        /// <summary>
        ///     Sets the text color of the given textview based on the current state
        /// </summary>
        private void SetContactProfileTextColorBasedOnState(AppCompatTextView view, bool enabled)
        {
            // Enabled text uses the addtoContacts_text color resource converted to a Color.
            // Disabled text uses the same inactive theme color as the circles.
            int colorDark = ContextCompat.GetColor(this, Resource.Color.addtoContacts_text);
            Color colorDarkPure = new Color(colorDark);
            var greyedOutColor = ThemeUtilities.ObtainThemeColor(this, Resource.Attribute.lanvevexInactiveColor);

            view.SetTextColor(enabled ? colorDarkPure : greyedOutColor);
        }

        /// <summary>
        ///     Sets the color filter of the given drawable
        /// </summary>
        private void SetColorFilter(Drawable drawable, Color color)
        {
            // SrcAtop keeps the drawable's shape and replaces its visible color with the given
            // one.
            drawable.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
        }

        /// <summary>
        /// Fills the two layouts with one row per location string. Existing children are not
        /// removed, so each call appends rows.
        /// </summary>
        private void CreateDotViews(System.Collections.Generic.List<string> currentExperience, System.Collections.Generic.List<string> pastExperience,
            LinearLayout currentDotViewLayout, LinearLayout pastDotViewLayout)
        {
            CreateCurrentDotViews(currentDotViewLayout, currentExperience);
            CreatePastDotViews(pastDotViewLayout, pastExperience);
        }

        private void CreateCurrentDotViews(LinearLayout currentDotViewLayout, System.Collections.Generic.List<string> currentExperienceList)
        {
            foreach (var currentExperience in currentExperienceList)
            {
                // Inflating with attachToRoot false returns the new row, so the lookup below
                // finds the text view of that row; the row is then added to the layout.
                var linearView =
                    LayoutInflater.Inflate(Resource.Layout.experience_indicator_layout, currentDotViewLayout, false);
                var locationTextView = linearView.FindViewById<TextView>(Resource.Id.experienceWorkLocationText);
                currentDotViewLayout.AddView(linearView);

                locationTextView.Text = currentExperience;
                // Current locations are bold; past ones keep the row layout's default typeface.
                locationTextView.SetTypeface(null, TypefaceStyle.Bold);
            }
        }

        private void CreatePastDotViews(LinearLayout pastDotViewLayout, System.Collections.Generic.List<string> pastExperienceList)
        {
            foreach (var pastExperience in pastExperienceList)
            {
                var linearView =
                    LayoutInflater.Inflate(Resource.Layout.experience_indicator_layout, pastDotViewLayout, false);
                var locationTextView = linearView.FindViewById<TextView>(Resource.Id.experienceWorkLocationText);
                pastDotViewLayout.AddView(linearView);
                // Past locations keep the row layout's default typeface.
                locationTextView.Text = pastExperience;
            }
        }

        protected override void OnDestroy()
        {
            TeardownModelDependentToggles();
            // Unsubscribes the handler added in OnStart.
            ViewModel.OnProfileUpdated -= OnViewModelDataLoaded;
            _header.OnLeftButtonClicked -= OnLeftHeaderButtonClicked;
            _header.OnSecondRightButtonClicked -= OnSecondRightHeaderButtonClicked;
            base.OnDestroy();
        }
    }
}
