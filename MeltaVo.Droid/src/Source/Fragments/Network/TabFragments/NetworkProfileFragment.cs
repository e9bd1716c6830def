/*
 * Shows a network profile form of five input fields and keeps its data across recreation.
 * OnCreateView finds and styles the inputs and, when there is saved state, replays the stored
 * profile into the view model. OnResume then asks the view model to load the profile, but only
 * while mInitiallyLoaded is false. OnSaveInstanceState writes that flag and the profile as JSON,
 * which RestoreInstanceState reads back. Touches on the content container hide the soft keyboard.
 */
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Base;
using MeltaVo.Core.Model.Network;
using MeltaVo.Core.SubViewModels.Network.NetworkSubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using System;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Widgets.MaterialDesignInputWidgets;

namespace MeltaVo.Droid.Source.Fragments.Network.TabFragments
{
    [Android.Runtime.Register("meltavo.droid.source.fragments.network.tabfragments.NetworkProfileFragment")]
    public class NetworkProfileFragment : MvxBaseFragment<NetworkProfileViewModel>, View.IOnTouchListener
    {
        /// <summary>
        /// Saved and restored with the instance state. It stays true after a successful restore, so
        /// OnResume does not reload data that was just replayed from the bundle.
        /// </summary>
        private bool mInitiallyLoaded = false;

        private const string StateKeyInitiallyLoaded = "InitiallyRefreshed";
        private const string KeyProfileData = "StoredProfileData";

        /// <summary>
        /// Resolved lazily by GetJsonConverter and then reused for every save and restore.
        /// </summary>
        private IMvxJsonConverter _jsonConverter;

        private StaticTextInputLayoutWidgetView _titleInputView;
        private StaticTextInputLayoutWidgetView _phoneInputView;
        private StaticTextInputLayoutWidgetView _emailInputView;
        private StaticTextInputLayoutWidgetView _linkedInInputView;
        private StaticTextInputLayoutWidgetView _descriptionInputView;
        private LinearLayout _profileContentWrapper;

        public override int LayoutResource => Resource.Layout.fragment_network_profile;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _titleInputView = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.network_profile_title);
            _phoneInputView = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.network_profile_phone);
            _emailInputView = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.network_profile_email);
            _linkedInInputView = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.network_profile_linkedin);
            _descriptionInputView = RootView.FindViewById<StaticTextInputLayoutWidgetView>(Resource.Id.network_profile_description);
            _profileContentWrapper = RootView.FindViewById<LinearLayout>(Resource.Id.network_profile_container);
           // Any touch on the container closes the keyboard. This pairs with
           // HideKeyboardOnFocusLost being false below, so losing focus alone leaves the keyboard
           // open.
           _profileContentWrapper.Touch += ProfileContentTouched;
            _descriptionInputView.EditText.SetOnTouchListener(this);
            
            _titleInputView.HideKeyboardOnFocusLost = false;
            _phoneInputView.HideKeyboardOnFocusLost = false;
            _emailInputView.HideKeyboardOnFocusLost = false;
            _linkedInInputView.HideKeyboardOnFocusLost = false;
            _descriptionInputView.HideKeyboardOnFocusLost = false;

            _titleInputView.ClearFocus();

            ApplyStyles();
            TweakInputs();

            // A fresh creation skips the restore, leaving mInitiallyLoaded false so the first
            // OnResume loads from the view model.
            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            return RootView;
        }

        /// <summary>
        /// A null bundle leaves the flag unchanged. If deserializing or executing the restore
        /// command throws, the error is logged and the flag is reset to false, so the next OnResume
        /// reloads the profile instead of showing an empty form.
        /// </summary>
        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData == null)
            {
                return;
            }

            mInitiallyLoaded = restoredData.GetBoolean(StateKeyInitiallyLoaded);

            string profileJson = restoredData.GetString(KeyProfileData);
            try
            {
                ProfileData profileData = GetJsonConverter().DeserializeObject<ProfileData>(profileJson);
                ViewModel.RestoreProfileDataCommand.Execute(profileData);
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace("NetworkProfileFragment",
                    "Failed to deserialize profile-data for restoring instance state", e);
                mInitiallyLoaded = false;
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // The flag is always written, but the profile JSON is written only when the view model
            // has data. A restore can therefore find the flag without a matching profile entry.
            outState.PutBoolean(StateKeyInitiallyLoaded, mInitiallyLoaded);

            if (ViewModel != null && ViewModel.ProfileData != null)
            {
                string profileJson = GetJsonConverter().SerializeObject(ViewModel.ProfileData);
                outState.PutString(KeyProfileData, profileJson);
            }

            // The keys are written before the base call, so they are already in the bundle when
            // base.OnSaveInstanceState(outState) runs.
            base.OnSaveInstanceState(outState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The flag is set after the reload command is issued. Later resumes in the same
            // instance, for example returning from another screen, do not fetch again.
            if (mInitiallyLoaded == false)
            {
                StartLoadInitialProfileData();
                mInitiallyLoaded = true;
            }
        }

        /// <summary>
        /// Handlers are detached so the container and EditText no longer reference this fragment
        /// once its view is gone.
        /// </summary>
        public override void OnDestroyView()
        {
            if (_profileContentWrapper != null)
            {
                _profileContentWrapper.Touch -= ProfileContentTouched;
            }

            _descriptionInputView?.SetOnTouchListener(null);

            base.OnDestroyView();
        }

        private void ProfileContentTouched(object sender, View.TouchEventArgs args)
        {
            InputMethodManager imm = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
            // Flag 0 requests an unconditional hide using the container's window token.
            imm.HideSoftInputFromWindow(_profileContentWrapper.WindowToken, 0);
        }

        private void ApplyStyles()
        {
            // This is 150 dp converted to pixels. At a density of 2.0 that gives 300 px, so the
            // description field starts 300 px tall, and its layout height and maximum height are
            // both 350 px.
            int pixelHeight = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 150, Resources.DisplayMetrics);

            _descriptionInputView.EditText.SetMinLines(6);
            _descriptionInputView.EditText.LayoutParameters.Height = -1; // ViewGroup.LayoutParams.MatchParent;
            _descriptionInputView.LayoutParameters.Height = pixelHeight + 50;
            _descriptionInputView.EditText.SetMinimumHeight(pixelHeight);
            _descriptionInputView.EditText.SetMaxHeight(pixelHeight + 50);
            _descriptionInputView.EditText.SetSingleLine(false);
            _descriptionInputView.EditText.VerticalScrollBarEnabled = true;

            _titleInputView.EditText.SetSingleLine(true);

            _phoneInputView.EditText.InputType = InputTypes.ClassPhone;
            _emailInputView.EditText.InputType = InputTypes.TextVariationEmailAddress;
        }

        private void TweakInputs()
        {
            // The null checks let this run even when a view is missing from the layout.
            // ImeAction.Next makes the keyboard's action key move focus forward from these
            // single-line fields.
            if (_linkedInInputView != null)
            {
                _linkedInInputView.EditText.SetRawInputType(InputTypes.TextVariationUri);
                _linkedInInputView.EditText.SetSingleLine(true);
                _linkedInInputView.EditText.ImeOptions = ImeAction.Next;
            }
            if (_emailInputView != null)
            {
                _emailInputView.EditText.SetRawInputType(InputTypes.TextVariationEmailAddress);
                _emailInputView.EditText.SetSingleLine(true);
                _emailInputView.EditText.ImeOptions = ImeAction.Next;
            }
        }

        private IMvxJsonConverter GetJsonConverter()
        {
            if (_jsonConverter == null)
            {
                _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            }

            return _jsonConverter;
        }

        private void StartLoadInitialProfileData()
        {
            ViewModel.ReloadProfileDataCommand.Execute();
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            v.InterceptParentTouchEvent(e);

            // Returning false leaves the touch unconsumed, so the EditText still handles it
            // normally for focus, cursor placement and scrolling.
            return false;
        }
    }
}
