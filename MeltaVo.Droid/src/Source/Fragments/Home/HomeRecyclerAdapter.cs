/*
 * Feeds the home screen's RecyclerView one flat list built from three sources in a fixed order:
 * internal messages first, then an optional shortcuts row, then home messages. GetItemViewType and
 * OnBindViewHolder turn an adapter position into an index into one of those lists, and
 * OnCreateViewHolder inflates a layout and holder for each view type. Holder hide taps only
 * forward the message id to the constructor's actions; rows leave the list separately through
 * RemoveInternalMessageFromList or RemoveHomeMessageFromList. Replacing a list or the shortcuts
 * triggers a full refresh, and fragment pause/resume and window attach/detach are relayed to
 * registration-flow holders.
 */
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Core.Model.Messages.Internal;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Source.Controls.DynamicRecycler;
using MeltaVo.Droid.Source.Fragments.Home.ViewHolders;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Fragments.Home.Broadcasts;
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.Helpers;

namespace MeltaVo.Droid.Source.Fragments.Home
{
    public class HomeRecyclerAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View-type ids returned by GetItemViewType and switched on when creating and binding
        /// holders. The values only need to be distinct; the mapping methods return -1 for unmapped
        /// message types.
        /// </summary>
        private const int viewTypeTour = 1;
        private const int viewTypeSinterklaas = 3;
        private const int viewTypeChristmas = 4;
        private const int viewTypeAnnouncement = 5;
        private const int viewTypeHealth = 6;
        private const int viewTypeCreateAccount = 7;
        private const int viewTypeGoVideo = 8;
        private const int viewTypeGoRegistration = 9;
        private const int viewTypeShortcuts = 10;
        private const int viewTypeExtraShifts = 11;
        private const int viewTypeGo = 12;
        private const int viewTypeGoLastMinute = 13;
        private const int viewTypeSchedule = 14;
        private const int viewTypeUserVerification = 15;
        private const int viewTypeOnboarding = 16;

        private Shortcuts _shortcuts;
        /// <summary>
        /// Holds the type of the internal message most recently mapped by
        /// GetViewTypeForInternalMessage. OnCreateViewHolder reads it to style a new onboarding
        /// holder, so the style reflects whichever internal message was mapped last.
        /// </summary>
        private InternalMessageType _currentInternalMessageType;
        /// <summary>
        /// Milliseconds for each slide-in animator started in OnBindViewHolder.
        /// </summary>
        private const int ItemAnimationDuration = 300;

        private Context _context;
        private Activity _activity;
        /// <summary>
        /// Hide callbacks supplied by the owner. Holders reach them through the Broadcast...
        /// methods, which pass only the message id.
        /// </summary>
        private Action<string> _requestHideHomeMessageAction;
        private Action<string> _requestHideInternalMessageAction;
        private List<HomeMessage> _homeMessages = new List<HomeMessage>();
        private List<InternalMessage> _internalMessages = new List<InternalMessage>();
        /// <summary>
        /// High-water mark for the slide-in animation: a bind animates only at a position greater
        /// than this, and then raises the mark. Starting at 3 means positions 0 to 3 never slide
        /// in.
        /// </summary>
        private int mLastShownPosition = 3;
        /// <summary>
        /// A single linear interpolator shared by every started animator, so rows move at a
        /// constant rate.
        /// </summary>
        private LinearInterpolator mInterpolator = new LinearInterpolator();

        /// <summary>
        /// The context is handed to holders that resolve resources; the activity goes only to the
        /// registration-flow holder.
        /// </summary>
        public HomeRecyclerAdapter(Action<string> requestHideHomeMessageAction, Action<string> requestHideInternalMessageAction, Context context, Activity activity)
        {
            _requestHideHomeMessageAction = requestHideHomeMessageAction;
            _requestHideInternalMessageAction = requestHideInternalMessageAction;

            _context = context;
            _activity = activity;
        }

        /// <summary>
        /// The setter replaces the list reference and calls NotifyDataSetChanged, so every row is
        /// rebound. Edits made in place to the returned list are not announced this way.
        /// </summary>
        public List<InternalMessage> InternalMessages
        {
            get => _internalMessages;
            set
            {
                _internalMessages = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Setting null drops the shortcuts row, which moves every home message up one position.
        /// </summary>
        public Shortcuts Shortcuts
        {
            get => _shortcuts;
            set
            {
                _shortcuts = value;
                NotifyDataSetChanged();
            }
        }

        public List<HomeMessage> HomeMessages
        {
            get => _homeMessages;
            set
            {
                _homeMessages = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Raised by OnPause and OnResume; registration-flow holders subscribe while being bound.
        /// </summary>
        public event EventHandler OnFragmentPause;
        public event EventHandler OnFragmentResume;

        /// <summary>
        /// The shortcuts row follows the internal messages only when Shortcuts is set.
        /// </summary>
        private int ShortcutsRowCount => Shortcuts == null ? 0 : 1;

        /// <summary>
        /// Example: 2 internal messages, shortcuts set and 3 home messages give 6 rows: 0–1
        /// internal, 2 shortcuts, 3–5 home.
        /// </summary>
        public override int ItemCount => InternalMessages.Count + ShortcutsRowCount + HomeMessages.Count;

        /// <summary>
        /// Checks the ranges in list order, reducing the position at each step so each mapping
        /// method receives a plain list index.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (position < InternalMessages.Count)
            {
                return GetViewTypeForInternalMessage(position);
            }

            position -= InternalMessages.Count;

            // After taking away the internal messages, position 0 is the shortcuts slot, if there
            // is one; with Shortcuts null it is the first home message.
            if (position < ShortcutsRowCount)
            {
                return viewTypeShortcuts;
            }

            // Skips the shortcuts row, if there is one. Example: with 2 internal messages and
            // shortcuts, position 3 becomes home message index 0.
            position -= ShortcutsRowCount;

            return GetViewTypeForHomeMessage(position);
        }

        /// <summary>
        /// Inflates the row without attaching it to the parent, because RecyclerView adds it
        /// itself. Internal-message holders get BroadcastRemoveInternalMessageFromList as their
        /// hide callback, and home-message holders get BroadcastRemoveHomeMessageFromList. A type
        /// not listed, including -1, returns null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case viewTypeTour:
                    var tourView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_tour, parent, false);
                    return new TourViewHolder(tourView, BroadcastRemoveInternalMessageFromList);

                case viewTypeSinterklaas:
                    var sinterklaasView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_sinterklaas, parent, false);
                    return new SinterklaasViewHolder(sinterklaasView, BroadcastRemoveInternalMessageFromList);

                case viewTypeChristmas:
                    var christmasView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_christmas, parent, false);
                    return new ChristmasViewHolder(christmasView, BroadcastRemoveInternalMessageFromList);

                case viewTypeAnnouncement:
                    var announceView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_announcement, parent, false);
                    return new AnnouncementViewHolder(announceView, BroadcastRemoveInternalMessageFromList);

                case viewTypeHealth:

                    var healthView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_health, parent, false);
                    return new HealthViewHolder(healthView, _context, BroadcastRemoveInternalMessageFromList);

                case viewTypeCreateAccount:
                    var createAccountView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_create_account, parent, false);
                    // The create-account holder gets no hide callback.
                    return new AnonymousViewHolder(createAccountView);

                case viewTypeGoVideo:
                    var goVideoView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_go_video, parent, false);
                    return new GoVideoViewHolder(goVideoView, BroadcastRemoveInternalMessageFromList);

                case viewTypeGoRegistration:
                    var goRegistrationView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_internal_message_go_registration, parent, false);
                    return new GoRegistrationFlowViewHolder(_activity, goRegistrationView, BroadcastRemoveInternalMessageFromList);

                case viewTypeShortcuts:
                    var shortcutsView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_shortcuts, parent, false);
                    // The shortcuts holder has no callback; its card content is filled during
                    // binding.
                    return new ShortcutsViewHolder(shortcutsView);

                case viewTypeExtraShifts:
                    var extraShiftsView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_extra_shifts, parent, false);
                    return new ExtraShiftsViewHolder(extraShiftsView, _context, BroadcastRemoveHomeMessageFromList);

                case viewTypeGo:
                    var goJobView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_job, parent, false);
                    return new GoJobViewHolder(goJobView, _context, BroadcastRemoveHomeMessageFromList);

                case viewTypeGoLastMinute:
                    var goJobUrgentView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_job_urgent, parent, false);
                    return new GoJobUrgentViewHolder(goJobUrgentView, _context, BroadcastRemoveHomeMessageFromList);

                case viewTypeSchedule:
                    var scheduleView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_schedule, parent, false);
                    return new ScheduleViewHolder(scheduleView);

                case viewTypeUserVerification:
                    var userVerificationView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_user_verification, parent, false);
                    return new UserVerificationViewHolder(userVerificationView);

                case viewTypeOnboarding:
                    var onboardingView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_go_onboarding, parent, false);
                    var onboardingViewHolder = new OnboardingViewHolder(onboardingView);
                    // Styling is applied only here at creation; rebinding a recycled onboarding
                    // holder does not call SetStyling again.
                    onboardingViewHolder.SetStyling(_currentInternalMessageType);
                    return onboardingViewHolder;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Only forwards the id; the row stays in the list until RemoveInternalMessageFromList is
        /// called.
        /// </summary>
        private void BroadcastRemoveInternalMessageFromList(string messageId)
        {
            _requestHideInternalMessageAction.Invoke(messageId);
        }

        /// <summary>
        /// Internal messages start at adapter position 0, so their list index is also the adapter
        /// position. After the removal is announced, rows from that index on are marked changed and
        /// rebound. Example: with 6 rows before and index 2, ItemCount is 5 afterwards, so
        /// NotifyItemRangeChanged(2, 2) covers positions 2 and 3.
        /// </summary>
        public void RemoveInternalMessageFromList(string messageId)
        {
            var index = InternalMessages.FindIndex(x => x.MessageId == messageId);
            var itemToRemove = InternalMessages.FirstOrDefault(x => x.MessageId == messageId);

            _internalMessages.Remove(itemToRemove);

            NotifyItemRemoved(index);
            if (ItemCount > index + 1)
            {
                NotifyItemRangeChanged(index, ItemCount - 1 - index);
            }
        }

        /// <summary>
        /// Only forwards the id; the row stays until RemoveHomeMessageFromList is called.
        /// </summary>
        private void BroadcastRemoveHomeMessageFromList(string messageId)
        {
            _requestHideHomeMessageAction.Invoke(messageId);
        }

        /// <summary>
        /// Home messages sit after the internal messages and the shortcuts row, so the list index
        /// is shifted to an adapter position. Example: with 2 internal messages, shortcuts set and
        /// home index 1, the removed adapter position is 4.
        /// </summary>
        public void RemoveHomeMessageFromList(string messageId)
        {
            var index = HomeMessages.FindIndex(x => x.MessageId == messageId);
            index += InternalMessages.Count + ShortcutsRowCount;
            var itemToRemove = HomeMessages.FirstOrDefault(x => x.MessageId == messageId);

            _homeMessages.Remove(itemToRemove);

            NotifyItemRemoved(index);
            if (ItemCount > index + 1)
            {
                NotifyItemRangeChanged(index, ItemCount - 1 - index);
            }
        }

        /// <summary>
        /// Works out which list the position belongs to and passes the matching message to the
        /// holder by view type. It also wires registration holders to the pause/resume events and
        /// plays the slide-in for rows beyond the high-water mark.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewType = GetItemViewType(position);

            HomeMessage homeMessage = null;
            InternalMessage internalMessage = null;

            // At most one of the two messages is set, matching the list the position falls in; the
            // shortcuts row gets neither.
            if (position < InternalMessages.Count)
            {
                internalMessage = InternalMessages[position];
            }

            // The shortcuts position (equal to the count, if there are shortcuts) gets neither
            // message.
            if (position >= InternalMessages.Count + ShortcutsRowCount)
            {
                // substract internal messages
                position -= InternalMessages.Count;

                // substract shortcuts count
                position -= ShortcutsRowCount;

                homeMessage = HomeMessages[position];
            }

            // Each case casts to the holder base that its view type was created with in
            // OnCreateViewHolder.
            switch (viewType)
            {
                case viewTypeTour:
                case viewTypeSinterklaas:
                case viewTypeChristmas:
                case viewTypeAnnouncement:
                case viewTypeHealth:
                case viewTypeCreateAccount:
                case viewTypeGoVideo:
                case viewTypeGoRegistration:
                case viewTypeSchedule:
                case viewTypeUserVerification:
                    var internalMessageHolder = holder as InternalMessageViewHolder;
                    internalMessageHolder.SetInternalMessage(internalMessage);
                    break;
                case viewTypeShortcuts:
                    var shortcutsHolder = holder as ShortcutsViewHolder;
                    // Copies the title and navigation list onto the card on every bind. Shortcuts
                    // is non-null here because the shortcuts view type only occurs while it is
                    // set.
                    shortcutsHolder.ShortcutsCard.Title = Shortcuts.Title;
                    shortcutsHolder.ShortcutsCard.ShortcutNavigations = Shortcuts.ShortcutNavigations;
                    break;
                case viewTypeExtraShifts:
                case viewTypeGo:
                case viewTypeGoLastMinute:
                    var homeMessageHolder = holder as HomeMessageViewHolder;
                    homeMessageHolder.SetHomeMessage(homeMessage);
                    break;
                case viewTypeOnboarding:
                    var onboardingHolder = holder as InternalMessageViewHolder;
                    onboardingHolder.SetInternalMessage(internalMessage);
                    break;
            }

            // Removing before adding leaves exactly one subscription when the same holder is bound
            // again after recycling, so a single pause reaches it once. Removing a handler that
            // was never added does nothing.
            if (viewType == viewTypeGoRegistration)
            {
                var goRegistrationFlowViewHolder = holder as GoRegistrationFlowViewHolder;
                OnFragmentPause -= goRegistrationFlowViewHolder.OnFragmentPause;
                OnFragmentPause += goRegistrationFlowViewHolder.OnFragmentPause;
                OnFragmentResume -= goRegistrationFlowViewHolder.OnFragmentResume;
                OnFragmentResume += goRegistrationFlowViewHolder.OnFragmentResume;
            }

            // By now, position is the home-message index for home rows, because it was reduced
            // above, and the adapter position for other rows. Example: with 2 internal messages
            // and shortcuts, adapter position 5 is compared as 2.
            if (position > mLastShownPosition)
            {
                //enable or disable animation for views
                foreach (var anim in getAdapterAnimations(holder.ItemView, DynamicRecyclerAdapterAnimationType.SlideInBottom))
                {
                    anim.SetDuration(ItemAnimationDuration);
                    anim.SetInterpolator(mInterpolator);
                    anim.Start();
                }
                mLastShownPosition = position;
            }
            else
            {
                // Rows not beyond the mark are shown without sliding in, and their view is passed
                // to ViewHelper.Clear instead.
                ViewHelper.Clear(holder.ItemView);
            }
        }

        /// <summary>
        /// Builds, but does not start, the animators for one entrance style on the given view; the
        /// caller sets the duration and interpolator and starts them. OnBindViewHolder requests
        /// only SlideInBottom, and a type not listed returns null.
        /// </summary>
        protected Android.Animation.Animator[] getAdapterAnimations(Android.Views.View view, DynamicRecyclerAdapterAnimationType animationType)
        {
            switch (animationType)
            {
                case DynamicRecyclerAdapterAnimationType.ScaleIn:
                    var animatorScaleX = Android.Animation.ObjectAnimator.OfFloat(view, "scaleX", 0.5f, 1f);
                    var animatorScaleY = Android.Animation.ObjectAnimator.OfFloat(view, "scaleY", 0.5f, 1f);
                    Android.Animation.Animator[] scalex = { animatorScaleX, animatorScaleY };
                    return scalex;
                case DynamicRecyclerAdapterAnimationType.AlphaIn:
                    var animatorAlpha = Android.Animation.ObjectAnimator.OfFloat(view, "alpha", 0.5f, 1f);
                    Android.Animation.Animator[] alpha = { animatorAlpha };
                    return alpha;
                case DynamicRecyclerAdapterAnimationType.SlideInBottom:
                    // Starts one measured row height below the resting place and moves to 0, so
                    // the row slides up into position.
                    var animatorSlieInBottom = Android.Animation.ObjectAnimator.OfFloat(view, "translationY", view.MeasuredHeight, 0);
                    Android.Animation.Animator[] slideInBottom = { animatorSlieInBottom };
                    return slideInBottom;
                case DynamicRecyclerAdapterAnimationType.SlideInLeft:
                    // The left and right slides start a full root-view width off screen on that
                    // side.
                    var animatorSlieInLeft = Android.Animation.ObjectAnimator.OfFloat(view, "translationX", -view.RootView.Width, 0);
                    Android.Animation.Animator[] slideInLeft = { animatorSlieInLeft };
                    return slideInLeft;
                case DynamicRecyclerAdapterAnimationType.SlideInRight:
                    var animatorSlideInRight = Android.Animation.ObjectAnimator.OfFloat(view, "translationX", view.RootView.Width, 0);
                    Android.Animation.Animator[] slideInRight = { animatorSlideInRight };
                    return slideInRight;
                default:
                    return null;
            }
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);

            // Uses an exact type comparison, so only GoRegistrationFlowViewHolder itself matches.
            // Its timer runs only while the row is attached; detaching stops it.
            if (holder.GetType() == typeof(GoRegistrationFlowViewHolder))
            {
                var goRegistrationFlowViewHolder = holder as GoRegistrationFlowViewHolder;
                goRegistrationFlowViewHolder.StartTimer();
            }
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);

            if (holder.GetType() == typeof(GoRegistrationFlowViewHolder))
            {
                var goRegistrationFlowViewHolder = holder as GoRegistrationFlowViewHolder;
                goRegistrationFlowViewHolder.StopTimer();
            }
        }

        /// <summary>
        /// Relays the fragment's lifecycle to subscribed holders, passing null as the EventArgs.
        /// </summary>
        public void OnPause()
        {
            OnFragmentPause?.Invoke(this, null);
        }

        public void OnResume()
        {
            OnFragmentResume?.Invoke(this, null);
        }

        /// <summary>
        /// Besides mapping the type, it records the type in _currentInternalMessageType as a side
        /// effect, and OnCreateViewHolder uses that for onboarding styling. Several message types
        /// share one view type: for example, HealthSick and HealthMaternity both get the health
        /// layout.
        /// </summary>
        private int GetViewTypeForInternalMessage(int position)
        {
            var internalMessage = InternalMessages[position];
            _currentInternalMessageType = internalMessage.MessageType;

            switch (internalMessage.MessageType)
            {
                case InternalMessageType.Tour:
                    return viewTypeTour;
                case InternalMessageType.Sinterklaas:
                    return viewTypeSinterklaas;
                case InternalMessageType.Christmas:
                    return viewTypeChristmas;
                case InternalMessageType.Announcement:
                    return viewTypeAnnouncement;
                case InternalMessageType.HealthSick:
                case InternalMessageType.HealthMaternity:
                    return viewTypeHealth;
                case InternalMessageType.CreateAccount:
                    return viewTypeCreateAccount;
                case InternalMessageType.GoVideo:
                    return viewTypeGoVideo;
                case InternalMessageType.GoWait:
                case InternalMessageType.GoRegistrationApproved:
                case InternalMessageType.GoRegistrationRejected:
                    return viewTypeGoRegistration;
                case InternalMessageType.Schedule:
                    return viewTypeSchedule;
                case InternalMessageType.OnboardingPreboarding:
                    return viewTypeOnboarding;
                case InternalMessageType.OnboardingIdentificationFlow:
                    return viewTypeOnboarding;
                case InternalMessageType.OnboardingAdminFlow:
                    // The admin flow shares the onboarding layout, so viewTypeUserVerification
                    // is never produced by this mapping.
                    return viewTypeOnboarding;
                default:
                    // Unmapped types give -1, for which OnCreateViewHolder returns null.
                    return -1;
            }
        }

        /// <summary>
        /// Takes a home-message index, not an adapter position. The four job request and
        /// availability types share one layout.
        /// </summary>
        private int GetViewTypeForHomeMessage(int position)
        {
            var internalMessage = HomeMessages[position];

            switch (internalMessage.MessageType)
            {
                case HomeMessageType.GoJobsAvailable:
                case HomeMessageType.GoJobRequestApproved:
                case HomeMessageType.GoJobRequestRejected:
                case HomeMessageType.GoJobRequestRejectedByUser:
                    return viewTypeGo;
                case HomeMessageType.GoLastMinuteJobAvailable:
                    return viewTypeGoLastMinute;
                case HomeMessageType.ExtraShiftsAvailable:
                    return viewTypeExtraShifts;
                default:
                    return -1;
            }
        }
    }
}
