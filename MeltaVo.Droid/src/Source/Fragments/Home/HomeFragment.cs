/*
 * Runs the home screen. It shows a vertical list of internal messages, shortcuts and home messages
 * bound from HomeSubViewModel, and pull-to-refresh runs the reload command. Hiding a message goes
 * through a local broadcast: the adapter calls back here, an intent is sent, and this fragment's
 * own receivers take the item out of the adapter. Two reminder dialogs, one for an app update and
 * one for a changed privacy statement, are built in OnViewCreated and shown from bound properties,
 * with one shared flag. The first layout pass of the list is also reported through
 * ScrollViewRendered.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text.Style;
using Android.Views;
using AndroidX.LocalBroadcastManager.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Core.SubViewModels.Home;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Droid.Source.Base.Droid.TextStyle;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Fragments.Home.Broadcasts;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MeltaVo.Droid.Source.Utilities;
using androidResource = MeltaVo.Droid.Resource;

namespace MeltaVo.Droid.Source.Fragments.Home
{
    /// <summary>
    /// The presenter places this fragment in the fragment_home container of the MainViewModel host
    /// and may cache it. The same instance can then run OnCreateView again, which is why broadcast
    /// registration is guarded by a flag.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.fragment_home, isCacheableFragment: true)]
    [Register("meltavo.droid.source.fragments.home.HomeFragment")]
    public class HomeFragment : MvxBaseFragment<HomeSubViewModel>, IScrollableFragment
    {
        /// <summary>
        /// Wraps the inner RecyclerView together with a swipe refresher. The fragment binds
        /// IsRefreshing on it, listens to OnSwipeRefresh and exposes the inner view as ScrollView.
        /// </summary>
        private DynamicRecyclerView mRecycler;

        private HomeRecyclerAdapter mHomeRecyclerAdapter;

        /// <summary>
        /// Both dialogs stay null until OnViewCreated. The property setters check for null so a
        /// bound value arriving earlier only gets stored.
        /// </summary>
        private ReminderDialog mAppUpdateDialog;
        private ReminderDialog mPrivacyStatementChangedDialog;

        private HideHomeMessageBroadcastReceiver _hideHomeMessageReceiver;
        private HideInternalMessageBroadcastReceiver _hideInternalMessageReceiver;
        /// <summary>
        /// Set once both receivers are registered and cleared on unregister, so repeated
        /// OnCreateView calls don't register the same receivers twice.
        /// </summary>
        private bool _isRegisteredForHideMessageBroadcasts;

        public override int LayoutResource => androidResource.Layout.SF_Home;

        bool mHasAppUpdate = false;
        public bool HasAppUpdate
        {
            get => mHasAppUpdate;
            set
            {
                mHasAppUpdate = value;

                // Shows the dialog only if the value is true, no dialog has been shown by this
                // instance, and the dialog exists. dialogIsShown is never cleared, so once either
                // dialog has appeared, neither setter shows a dialog again.
                if (mHasAppUpdate && !dialogIsShown && mAppUpdateDialog != null)
                {
                    dialogIsShown = true;
                    mAppUpdateDialog.Show();
                }
            }
        }

        bool mPrivacyStatementChanged = false;
        public bool PrivacyStatementChanged
        {
            get => mPrivacyStatementChanged;
            set
            {
                mPrivacyStatementChanged = value;
                // Uses the same dialogIsShown flag as HasAppUpdate. OnViewCreated applies
                // HasAppUpdate first, so when both values are true only the update dialog appears.
                if (mPrivacyStatementChanged && !dialogIsShown && mPrivacyStatementChangedDialog != null)
                {
                    dialogIsShown = true;
                    mPrivacyStatementChangedDialog.Show();
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // RootView is read right after this call, so the base call must come first.
            base.OnCreateView(inflater, container, savedInstanceState);

            mRecycler = RootView.FindViewById<DynamicRecyclerView>(androidResource.Id.homeRecycler);

            RecyclerView.LayoutManager layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            mRecycler.SetLayoutManager(layoutManager);

            // The two callbacks are how the adapter asks for a message to be hidden. They send a
            // local broadcast rather than editing the list directly, and the list changes only
            // when the receivers below handle it.
            mHomeRecyclerAdapter = new HomeRecyclerAdapter(BroadcastRemoveHomeMessageFromList, BroadcastRemoveInternalMessageFromList, Context, Activity);
            mRecycler.SetAdapter(mHomeRecyclerAdapter);

            var set = this.CreateBindingSet<HomeFragment, HomeSubViewModel>();

            set.Bind(mHomeRecyclerAdapter).For(ad => ad.InternalMessages).To(vm => vm.InternalMessages);
            set.Bind(mHomeRecyclerAdapter).For(ad => ad.Shortcuts).To(vm => vm.Shortcuts);
            set.Bind(mHomeRecyclerAdapter).For(ad => ad.HomeMessages).To(vm => vm.HomeMessages);
            set.Bind(mRecycler).For(rf => rf.IsRefreshing).To(vm => vm.IsRefreshing);
            // These bindings run during OnCreateView, before OnViewCreated creates the dialogs, so
            // the setters only store the value while mAppUpdateDialog and
            // mPrivacyStatementChangedDialog are still null; OnViewCreated applies it again.
            set.Bind(this).For(x => x.HasAppUpdate).To(vm => vm.HasAppUpdate);
            set.Bind(this).For(x => x.PrivacyStatementChanged).To(vm => vm.PrivacyStatementChanged);

            // None of the bindings declared above take effect until Apply runs.
            set.Apply();

            SetupThemedRefresher();

            mRecycler.OnSwipeRefresh += OnSwipeRefresh;
            // GlobalLayout fires on every layout pass. OnRecyclerRendered keeps only the first
            // until ResetScrollListener is called.
            mRecycler.RecyclerView.ViewTreeObserver.GlobalLayout += OnRecyclerRendered;

            // Receivers are unregistered only in OnDestroy, not OnDestroyView, so they stay
            // attached while the view is recreated. The guard skips registration on later
            // OnCreateView calls.
            RegisterForHideMessageBroadcastIfNeeded();

            return RootView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupAppUpdateReminderDialog();
            SetupPrivacyStatementChangedDialog();

            // Assigning the stored values to themselves runs the setters again now that both
            // dialogs exist. A value bound true during OnCreateView is shown here.
            HasAppUpdate = mHasAppUpdate;
            PrivacyStatementChanged = mPrivacyStatementChanged;
        }

        public override void OnPause()
        {
            // The dialogs are dismissed, but dialogIsShown stays true, so resuming does not bring
            // them back through the setters.
            mAppUpdateDialog?.Dismiss();
            mPrivacyStatementChangedDialog?.Dismiss();
            mHomeRecyclerAdapter.OnPause();
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
            mHomeRecyclerAdapter.OnResume();
        }

        public override void OnDestroy()
        {
            // The event handlers are removed before the receivers are unregistered, and the flag
            // is reset. The same fragment can then register again if it is reused.
            UnRegisterForHideMessageBroadcastIfNeeded();
            mRecycler?.SetAdapter(null);

            base.OnDestroy();
        }

        /// <summary>
        /// Receivers are created once and reused. Each registration subscribes the handler and then
        /// registers the receiver for its own action identifier.
        /// </summary>
        private void RegisterForHideMessageBroadcastIfNeeded()
        {
            if (!_isRegisteredForHideMessageBroadcasts)
            {
                if (_hideHomeMessageReceiver == null)
                {
                    _hideHomeMessageReceiver = new HideHomeMessageBroadcastReceiver();
                }

                if (_hideInternalMessageReceiver == null)
                {
                    _hideInternalMessageReceiver = new HideInternalMessageBroadcastReceiver();
                }

                _hideHomeMessageReceiver.OnHideHomeMessageBroadcastReceived += OnHideHomeMessageBroadcast;
                _hideInternalMessageReceiver.OnHideInternalMessageBroadcastReceived += OnHideInternalMessageBroadcast;

                LocalBroadcastManager.GetInstance(Context)?.RegisterReceiver(_hideHomeMessageReceiver, new IntentFilter(HideHomeMessageBroadcastReceiver.HideHomeMessageBroadcastIdentifier));
                LocalBroadcastManager.GetInstance(Context)?.RegisterReceiver(_hideInternalMessageReceiver, new IntentFilter(HideInternalMessageBroadcastReceiver.HideInternalMessageBroadcastIdentifier));

                _isRegisteredForHideMessageBroadcasts = true;
            }
        }

        /// <summary>
        /// Runs for each receiver that was ever created, whether or not it is currently registered,
        /// and always ends with the flag false.
        /// </summary>
        private void UnRegisterForHideMessageBroadcastIfNeeded()
        {
            if (_hideHomeMessageReceiver != null)
            {
                _hideHomeMessageReceiver.OnHideHomeMessageBroadcastReceived -= OnHideHomeMessageBroadcast;
                LocalBroadcastManager.GetInstance(Context)?.UnregisterReceiver(_hideHomeMessageReceiver);
            }

            if (_hideInternalMessageReceiver != null)
            {
                _hideInternalMessageReceiver.OnHideInternalMessageBroadcastReceived -= OnHideInternalMessageBroadcast;
                LocalBroadcastManager.GetInstance(Context)?.UnregisterReceiver(_hideInternalMessageReceiver);
            }

            _isRegisteredForHideMessageBroadcasts = false;
        }

        /// <summary>
        /// Builds an intent whose action is the home-message identifier and adds the message id
        /// under HomeMessageIDKey. Any receiver registered for that action gets it, including
        /// _hideHomeMessageReceiver here.
        /// </summary>
        private void BroadcastRemoveHomeMessageFromList(string messageId)
        {
            var intent = new Intent(HideHomeMessageBroadcastReceiver.HideHomeMessageBroadcastIdentifier);
            intent.PutExtra(HideHomeMessageBroadcastReceiver.HomeMessageIDKey, messageId);
            var manager = LocalBroadcastManager.GetInstance(Context);
            manager.SendBroadcast(intent);
        }

        /// <summary>
        /// Same as the home-message path, but uses the internal-message action and
        /// InternalMessageIDKey.
        /// </summary>
        private void BroadcastRemoveInternalMessageFromList(string messageId)
        {
            var intent = new Intent(HideInternalMessageBroadcastReceiver.HideInternalMessageBroadcastIdentifier);
            intent.PutExtra(HideInternalMessageBroadcastReceiver.InternalMessageIDKey, messageId);
            var manager = LocalBroadcastManager.GetInstance(Context);
            manager.SendBroadcast(intent);
        }

        private void OnHideHomeMessageBroadcast(object sender, HideMessageBroadcastReceivedEventArgs e)
        {
            // A null or empty id is ignored, so the adapter is only asked to remove a real id.
            if (!string.IsNullOrEmpty(e.MessageID))
            {
                mHomeRecyclerAdapter.RemoveHomeMessageFromList(e.MessageID);
            }
        }

        private void OnHideInternalMessageBroadcast(object sender, HideMessageBroadcastReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.MessageID))
            {
                mHomeRecyclerAdapter.RemoveInternalMessageFromList(e.MessageID);
            }
        }

        private void SetupThemedRefresher()
        {
            // Both colors are read from the current theme attributes. The refresher spinner cycles
            // through them in the order primary, then secondary.
            Color colorPrimary = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorPrimary);
            Color colorSecondary = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.colorSecondary);

            mRecycler.SetRefresherColorSchemeColors(new int[] { colorPrimary.ToArgb(), colorSecondary.ToArgb() });
        }

        private void OnSwipeRefresh(object sender, EventArgs e)
        {
            // Skipped when no view model is attached or the command reports it cannot run.
            if (ViewModel != null && ViewModel.ReloadCommand.CanExecute())
            {
                ViewModel.ReloadCommand.Execute();
            }
        }

        /// <summary>
        /// False until the first layout pass after creation or after ResetScrollListener.
        /// </summary>
        bool mRecyclerViewRendered = false;
        public event EventHandler ScrollViewRendered;

        void OnRecyclerRendered(object sender, EventArgs e)
        {
            if (!mRecyclerViewRendered)
            {
                RaiseScrollViewRendered();
                mRecyclerViewRendered = true;
            }
        }

        /// <summary>
        /// Lets the next GlobalLayout pass raise ScrollViewRendered once more.
        /// </summary>
        public void ResetScrollListener()
        {
            mRecyclerViewRendered = false;
        }

        /// <summary>
        /// Exposes the inner RecyclerView, not the wrapper, as the view to scroll.
        /// </summary>
        public View ScrollView => mRecycler.RecyclerView;

        void RaiseScrollViewRendered()
        {
            ScrollViewRendered?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by both dialog setters and set only to true, which limits this instance to a
        /// single dialog.
        /// </summary>
        bool dialogIsShown = false;

        /// <summary>
        /// Removes the handlers added in OnCreateView and in the two dialog setup methods. This
        /// relies on OnViewCreated having created both dialogs.
        /// </summary>
        public override void OnDestroyView()
        {
            mRecycler.RecyclerView.ViewTreeObserver.GlobalLayout -= OnRecyclerRendered;

            mRecycler.OnSwipeRefresh -= OnSwipeRefresh;

            mAppUpdateDialog.AcceptClicked -= OnUpdateDialogAcceptClicked;
            mAppUpdateDialog.NotNowClicked -= OnUpdateDialogNotNowClicked;

            mPrivacyStatementChangedDialog.BackButtonClicked -= OnPrivacyStatementChangedDialogBackButtonClicked;
            mPrivacyStatementChangedDialog.AcceptClicked -= OnPrivacyStatementChangedDialogAcceptClicked;

            // The adapter field is kept, so broadcast handlers that arrive after this still reach
            // the same adapter object.
            mRecycler?.SetAdapter(null);

            base.OnDestroyView();
        }

        private void SetupAppUpdateReminderDialog()
        {
            // The dialog theme is read from the reminderDialogTheme attribute of the current
            // theme.
            int themeId = ThemeUtilities.ObtainSubTheme(Context, Resource.Attribute.reminderDialogTheme);
            mAppUpdateDialog = new ReminderDialog(Activity, themeId);
            // An outside touch does not close the dialog, so the user has to choose one of its
            // buttons.
            mAppUpdateDialog.SetCanceledOnTouchOutside(false);
            mAppUpdateDialog.TitleText = ViewModel.AppUpdateDialogTitleLabelText;
            mAppUpdateDialog.DescriptionText = ViewModel.AppUpdateDialogDescriptionLabelText;
            mAppUpdateDialog.NotNowButtonText = ViewModel.AppUpdateDialogDismissButtonText;
            mAppUpdateDialog.ProceedButtonText = ViewModel.AppUpdateDialogProceedButtonText;
            mAppUpdateDialog.HasNeverAgainOption = false;
            mAppUpdateDialog.LogoImageResource = androidResource.Drawable.logo_brand_white;
            mAppUpdateDialog.HeaderBackgroundImageResource = androidResource.Drawable.dialog_header_image;
            mAppUpdateDialog.LogoColor = Color.White;

            mAppUpdateDialog.AcceptClicked += OnUpdateDialogAcceptClicked;
            mAppUpdateDialog.NotNowClicked += OnUpdateDialogNotNowClicked;
        }

        private void SetupPrivacyStatementChangedDialog()
        {
            int themeId = ThemeUtilities.ObtainSubTheme(Context, Resource.Attribute.reminderDialogTheme);
            mPrivacyStatementChangedDialog = new ReminderDialog(Activity, themeId);
            mPrivacyStatementChangedDialog.SetCanceledOnTouchOutside(false);
            mPrivacyStatementChangedDialog.TitleText = ViewModel.PrivacyStatementChangedDialogTitleLabelText;
            mPrivacyStatementChangedDialog.DescriptionText = ViewModel.PrivacyStatementChangedDialogDescriptionLabelText;
            mPrivacyStatementChangedDialog.ProceedButtonText = ViewModel.PrivacyStatementChangedAcceptButtonText;
            mPrivacyStatementChangedDialog.HasNeverAgainOption = false;
            // The privacy dialog has only an accept button, with no "not now" and no "never again"
            // choice.
            mPrivacyStatementChangedDialog.HideNotNowOption = true;
            mPrivacyStatementChangedDialog.LogoImageResource = androidResource.Drawable.logo_brand_white;
            mPrivacyStatementChangedDialog.HeaderBackgroundImageResource = androidResource.Drawable.dialog_header_image;
            mPrivacyStatementChangedDialog.LogoColor = Color.White;

            // The brand color is read once during setup and captured by the handler below.
            Color brandColor = ThemeUtilities.ObtainThemeColor(Activity, Resource.Attribute.colorPrimary);
            // The description text view is available only once the dialog's view exists, so the
            // link is added here. The PrivacyStatementUrlTitle portion of the description is made
            // clickable, runs ExecutePrivacyStatementClickedCommand when tapped, and is styled
            // with the brand color.
            mPrivacyStatementChangedDialog.OnViewCreated += (sender, e) =>
            {
                mPrivacyStatementChangedDialog.DescriptionTextView.CreateClickableString(
                    new string[]
                    {
                        ViewModel.PrivacyStatementUrlTitle
                    },
                    new ClickableSpan[]
                    {
                        new MvxClickableTextSpan(ViewModel.ExecutePrivacyStatementClickedCommand)
                    },
                    brandColor,
                    brandColor
                );
            };


            mPrivacyStatementChangedDialog.AcceptClicked += OnPrivacyStatementChangedDialogAcceptClicked;

            // With the back button disabled, the dialog reports back presses through
            // BackButtonClicked, and that handler closes the app.
            mPrivacyStatementChangedDialog.DisableBackButton = true;
            mPrivacyStatementChangedDialog.BackButtonClicked += OnPrivacyStatementChangedDialogBackButtonClicked;
        }

        private void OnPrivacyStatementChangedDialogBackButtonClicked(object sender, EventArgs e)
        {
            // FinishAffinity finishes this activity and the activities below it in the task that
            // share its affinity. Declining the new privacy statement by pressing back therefore
            // leaves the app.
            Activity.FinishAffinity();
        }

        private void OnPrivacyStatementChangedDialogAcceptClicked(object sender, EventArgs e)
        {
            // Accepting is passed to the view model. This fragment does not hide the dialog itself
            // here.
            ViewModel.PrivacyStatementAcceptCommand.Execute();
        }

        private void OnUpdateDialogAcceptClicked(object sender, EventArgs e)
        {
            // Accepting the update runs the view model's store command.
            ViewModel.ShowStoreCommand.Execute();
        }

        private void OnUpdateDialogNotNowClicked(object sender, EventArgs e)
        {
            // "Not now" is passed to the view model's AppUpdateNotNowCommand.
            ViewModel.AppUpdateNotNowCommand.Execute();
        }
    }
}
