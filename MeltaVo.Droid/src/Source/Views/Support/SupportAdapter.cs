/*
 * Drives a RecyclerView that shows a support conversation: one row per conversation item (messages
 * and contact actions), followed by a single extra row holding all reply buttons when there are
 * any. The two bound list properties swap in new immutable lists under one lock. They turn the
 * change against the previously seen count into insert, remove or change notifications, so the
 * whole list is not refreshed. For each appended or updated item an AnimationData entry, keyed by
 * item id, is started with an interval taken from Lottie composition durations, and binding reads
 * those entries to put each view holder into the matching animation state. Entries can be seeded
 * from saved states in the constructor, and the activity lifecycle pauses, resumes and disposes
 * them through the last three methods.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Core.ViewModels.Support;
using MeltaVo.Droid.Source.Views.Support.ViewHolders;
using Android.Content;
using Android.Graphics;
using MeltaVo.Droid.Source.Utilities;
using Com.Airbnb.Lottie;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Source.Views.Support
{
    public class SupportAdapter : RecyclerView.Adapter
    {
        private delegate void actionClickedDelegate(SupportAction supportAction, SupportContactInfoItem baseSupportInfo = null, SupportContactActionType supportContactActionType = SupportContactActionType.None);

        #region Members
        /// <summary>
        /// View type codes returned by GetItemViewType and switched on in OnCreateViewHolder;
        /// server and user messages share the Message holder category but get separate layouts.
        /// </summary>
        private const int ServerMessageViewType = 1;
        private const int UserMessageViewType = 2;
        private const int ReplyButtonSetViewType = 3;
        private const int ContactActionViewType = 4;

        /// <summary>
        /// Handed to each new AnimationData as its finish callback; message items and action items
        /// get different callbacks, chosen by the item's ConversationItemType.
        /// </summary>
        private Action<SupportState, int> mMessageAnimationFinished = null;
        private Action<SupportState, int> mActionAnimationFinished = null;
        private Action mScrollAction = null;
        /// <summary>
        /// Passed only to contact action view holders, together with mScrollAction.
        /// </summary>
        private ExecuteActionDelegate mActionCompleted = null;
        private Context mContext = null;
        /// <summary>
        /// Decoded lazily on the first bind of a user message and reused for every later one.
        /// </summary>
        private Bitmap mProfilePictureBitmap = null;
        /// <summary>
        /// Set when the view model has no picture bytes, so the check and decode are not repeated
        /// on each bind.
        /// </summary>
        private bool noProfilePicture = false;
        private SupportViewModel mViewModel = null;

        /// <summary>
        /// One entry per animated item, matched to items by Id and tagged Message or Action;
        /// SupportView reads this list to save each entry's state.
        /// </summary>
        public List<AnimationData> AnimationData;
        /// <summary>
        /// Filled by GetLottieCompositions; code here relies on the index order: 0 appear, 1
        /// disappear, 2 typing dots, 5 wait.
        /// </summary>
        private List<LottieComposition> lottieCompositions;
        /// <summary>
        /// Interval given to an existing entry that enters Updating or Updated, used in place of a
        /// Lottie duration.
        /// </summary>
        private const long updateAnimationDuration = 500;
        /// <summary>
        /// True when the constructor received saved animation states; the next ConversationItems
        /// assignment consumes it and does a full refresh.
        /// </summary>
        private bool fromBundle;

        #region ConversationitemsProperty

        /// <summary>
        /// Both lists start empty rather than null, so counts and indexing work before the first
        /// binding arrives.
        /// </summary>
        private ImmutableList<SupportUserReplyButton> mButtonItems = ImmutableList.Create<SupportUserReplyButton>();

        private ImmutableList<SupportConversationItem> mConversationItems = ImmutableList.Create<SupportConversationItem>();

        /// <summary>
        /// Bound to the view model's conversation items; the setter diffs against
        /// previousConversationItemCount because the old list is replaced before any comparison.
        /// </summary>
        public ImmutableList<SupportConversationItem> ConversationItems
        {
            get
            {
                // Shares updateLock with the setter, so a reader gets either the old or the new
                // list, never one mid-update.
                lock (updateLock)
                {
                    return mConversationItems;
                }
            }
            set
            {
                lock (updateLock)
                {
                    // Example: old count 3, new list of 5 with items 1, 3 and 4 flagged gives
                    // NotifyItemChanged(1), then inserts at 3 and 4, each insert with a new
                    // started animation entry.
                    var oldItemCount = previousConversationItemCount;
                    mConversationItems = value;
                    previousConversationItemCount = value.Count;

                    // After a restore only a full refresh is sent; no per-item handling runs, so
                    // no new animation entries are created and the seeded ones stay in use.
                    if (fromBundle)
                    {
                        fromBundle = false;
                        NotifyDataSetChanged();
                    }
                    else if (oldItemCount > value.Count)
                    {
                        // The removed range is announced from the new count up to the old count,
                        // which matches a list that shrank from the end.
                        NotifyItemRangeRemoved(value.Count, oldItemCount - value.Count);
                    }
                    else
                    {
                        // Walks from the start so newly appended items, which sit past oldItemCount,
                        // are inserted in ascending order. HasBeenUpdated is
                        // cleared here, so each change is announced to the RecyclerView once.
                        for (var i = 0; i < mConversationItems.Count; i++)
                        {
                            if (mConversationItems[i].HasBeenUpdated)
                            {
                                mConversationItems[i].HasBeenUpdated = false;
                                HandleNewOrUpdatedConversationItem(mConversationItems[i], i, oldItemCount);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The buttons always occupy the single row at position mConversationItems.Count, right
        /// after the last conversation item.
        /// </summary>
        public ImmutableList<SupportUserReplyButton> ButtonItems
        {
            get
            {
                lock (updateLock)
                {
                    return mButtonItems;
                }
            }
            set
            {
                lock (updateLock)
                {
                    // Examples: 3 buttons to 0 removes that row; 0 to 2 inserts it; 2 to 3 reports
                    // it changed. Both non-removal paths set newButtons so the next bind pushes
                    // the list to the holder.
                    if (previousButtonCount > value.Count && value.Count == 0)
                        NotifyItemRemoved(mConversationItems.Count);
                    else if (previousButtonCount == 0 && value.Count > 0)
                    {
                        newButtons = true;
                        NotifyItemInserted(mConversationItems.Count);
                    }
                    else
                    {
                        newButtons = true;
                        NotifyItemChanged(mConversationItems.Count);
                    }

                    // The stored list and count are updated after the notification call, under the
                    // same lock.
                    mButtonItems = value;
                    previousButtonCount = value.Count;
                }
            }
        }

        /// <summary>
        /// Positions at or past the old count are treated as appended: the row is inserted and a
        /// new animation entry is started. Earlier positions are treated as updates: the row is
        /// reported changed and the existing entry is given the item's new state.
        /// </summary>
        private void HandleNewOrUpdatedConversationItem(SupportConversationItem item, int position, int oldItemCount)
        {
            if (position >= oldItemCount)
            {
                NotifyItemInserted(position);
                // Action items get the action finish callback, everything else the message
                // callback.
                var newAnimationData = GetNewAnimationData(item.Id, item.State, item.ConversationItemType == ConversationItemType.Action ? mActionAnimationFinished : mMessageAnimationFinished);
                newAnimationData.Type = item.ConversationItemType == ConversationItemType.Action ? ViewHolderType.Action : ViewHolderType.Message;
                newAnimationData.Start();
                AnimationData.Add(newAnimationData);
            }
            else
            {
                NotifyItemChanged(position);
                // Found by Id rather than by position; if no entry exists, only the change
                // notification is sent.
                var animationData = AnimationData.FirstOrDefault(x => x.Id == mConversationItems[position].Id);
                if (animationData != null)
                {
                    // The interval is a Lottie duration for Appearing and Disappearing, a fixed 500 for
                    // Updating and Updated, and otherwise stays at 1.
                    var playingTime = 1f;
                    switch (mConversationItems[position].State)
                    {
                        case SupportState.Appearing:
                            playingTime = lottieCompositions[0].Duration;
                            break;
                        case SupportState.Disappearing:
                            playingTime = lottieCompositions[1].Duration;
                            break;
                        // These states only copy the state onto the entry; the running timer is
                        // neither reset nor restarted.
                        case SupportState.Normal:
                        case SupportState.Typing:
                        case SupportState.Finished:
                            animationData.State = mConversationItems[position].State;
                            return;
                        case SupportState.Updating:
                        case SupportState.Updated:
                            playingTime = updateAnimationDuration;
                            break;
                    }
                    animationData.State = mConversationItems[position].State;
                    animationData.SetInterval(playingTime);
                    animationData.Start();
                }
            }
        }

        /// <summary>
        /// Builds an entry that is not yet started; callers set Type, call Start and add it to
        /// AnimationData. Appearing and Disappearing use the appear or disappear Lottie duration,
        /// and every other state gets an interval of 1.
        /// </summary>
        private AnimationData GetNewAnimationData(int id, SupportState state, Action<SupportState, int> animationFinished)
        {
            var time = 1f;
            switch (state)
            {
                case SupportState.Appearing:
                    time = lottieCompositions[0].Duration;
                    break;
                case SupportState.Disappearing:
                    time = lottieCompositions[1].Duration;
                    break;
            }
            var animationData = new AnimationData(animationFinished, time);
            animationData.Id = id;
            animationData.State = state;
            return animationData;
        }

        /// <summary>
        /// Guards both list properties so conversation and button updates never interleave.
        /// </summary>
        private object updateLock = new object();
        private int previousConversationItemCount = 0;
        private int previousButtonCount = 0;
        /// <summary>
        /// Raised by the ButtonItems setter and cleared by the first bind of the button row that
        /// follows.
        /// </summary>
        private bool newButtons = false;

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// mContext must be assigned before GetLottieCompositions, which loads the assets through
        /// it. Either non-null saved dictionary, even an empty one, sets fromBundle.
        /// </summary>
        public SupportAdapter(Action<SupportState, int> messageAnimationFinished, Action<SupportState, int> actionAnimationFinished, ExecuteActionDelegate actionCompleted, Action scrollAction, Dictionary<int, SupportState> messageAnimationStates, Dictionary<int, SupportState> actionAnimationStates, Context context, SupportViewModel viewModel)
        {

            mMessageAnimationFinished = messageAnimationFinished;
            mActionAnimationFinished = actionAnimationFinished;
            mActionCompleted = actionCompleted;
            mScrollAction = scrollAction;
            mContext = context;
            AnimationData = new List<AnimationData>();
            GetLottieCompositions();
            mViewModel = viewModel;
            mProfilePictureBitmap = null;

            if (messageAnimationStates != null)
            {
                fromBundle = true;
                foreach (var kvp in messageAnimationStates)
                {
                    // Restored entries start again with the full interval for their saved state,
                    // not from where they had been.
                    var newAnimationData = GetNewAnimationData(kvp.Key, kvp.Value, mMessageAnimationFinished);
                    newAnimationData.Type = ViewHolderType.Message;
                    newAnimationData.Start();
                    AnimationData.Add(newAnimationData);
                }
            }

            if (actionAnimationStates != null)
            {
                fromBundle = true;
                foreach (var kvp in actionAnimationStates)
                {
                    var newAnimationData = GetNewAnimationData(kvp.Key, kvp.Value, mActionAnimationFinished);
                    newAnimationData.Type = ViewHolderType.Action;
                    newAnimationData.Start();
                    AnimationData.Add(newAnimationData);
                }
            }
        }

        /// <summary>
        /// Loads all six compositions synchronously from asset files on the calling thread, once
        /// per adapter; the list order is the index contract used by binding and interval lookup.
        /// </summary>
        private void GetLottieCompositions()
        {
            lottieCompositions = new List<LottieComposition>
            {
                LottieComposition.Factory.FromFileSync(mContext, "appear.json"),
                LottieComposition.Factory.FromFileSync(mContext, "disappear.json"),
                LottieComposition.Factory.FromFileSync(mContext, "typing_dots.json"),
                LottieComposition.Factory.FromFileSync(mContext, "typing_in.json"),
                LottieComposition.Factory.FromFileSync(mContext, "typing_out.json"),
                LottieComposition.Factory.FromFileSync(mContext, "wait.json"),
            };
        }
        #endregion

        #region RecyclerView
        /// <summary>
        /// Example: 4 conversation items and 2 buttons give 5 rows, with the button row at position
        /// 4; with no buttons the count is just 4.
        /// </summary>
        public override int ItemCount => (mConversationItems?.Count ?? 0) + ((mButtonItems?.Count ?? 0) > 0 ? 1 : 0);

        public override int GetItemViewType(int position)
        {
            var viewHolder = GetViewHolderTypeFromPosition(position);
            switch (viewHolder)
            {
                case ViewHolderType.Message:

                    // A Message-type item that is not a SupportMessage falls through to -1, which
                    // OnCreateViewHolder maps to no holder.
                    if (mConversationItems[position] is SupportMessage supportMessage)
                    {
                        return supportMessage.UserType == SupportUserType.Server ? ServerMessageViewType : UserMessageViewType;
                    }

                    break;
                case ViewHolderType.Action:
                    return ContactActionViewType;
                case ViewHolderType.Button:
                    return ReplyButtonSetViewType;
            }

            return -1;
        }

        /// <summary>
        /// Server message and contact action holders both receive the typing-dots composition at
        /// creation; user message and button holders get no composition.
        /// </summary>
        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v;
            switch (viewType)
            {
                case ServerMessageViewType:
                    v = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.SupportRecyclerServerMessageLayout, parent, false);
                    return new SupportServerMessageViewHolder(v)
                    {
                        TypingComposition = lottieCompositions[2]
                    };
                case UserMessageViewType:
                    v = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.SupportRecyclerUserMessageLayout, parent, false);
                    return new SupportUserMessageViewHolder(v);
                case ReplyButtonSetViewType:
                    v = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.SupportRecyclerReplyButtonsLayout, parent, false);
                    return new SupportButtonSetViewHolder(v, mContext);
                case ContactActionViewType:
                    v = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.SupportRecyclerServerActionLayout, parent, false);
                    return new SupportContactActionViewHolder(v, mContext, mScrollAction, mActionCompleted)
                    {
                        TypingComposition = lottieCompositions[2],
                    };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads animation state from AnimationData at bind time, so a rebound row resumes its
        /// current animation rather than replaying it.
        /// </summary>
        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = GetViewHolderTypeFromPosition(position);
            switch (viewHolder)
            {
                case ViewHolderType.Message:

                    if (mConversationItems[position] is SupportMessage supportMessage)
                        BindMessageViewHolder(holder, position, supportMessage);

                    break;
                case ViewHolderType.Action:

                    if (mConversationItems[position] is SupportAction action)
                    {
                        // The action holder is only updated when an animation entry exists, and
                        // its animation state is set before the action is assigned.
                        var viewHolderAction = holder as SupportContactActionViewHolder;
                        var animationData = AnimationData.FirstOrDefault(x => x.Id == action.Id);
                        if (animationData != null)
                        {
                            viewHolderAction.SetAnimationState(animationData.State, animationData.TimeLeft);
                            viewHolderAction.SupportAction = action;
                        }
                    }
                    break;
                case ViewHolderType.Button:
                    // Without newButtons, a rebind of the button row leaves the holder showing the
                    // buttons it already has.
                    if (newButtons)
                    {
                        newButtons = false;
                        var buttonView = holder as SupportButtonSetViewHolder;
                        buttonView.Buttons = mButtonItems.ToList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets text and id, then drives the animation from the item's AnimationData entry. Server
        /// rows also get a composition picked by state, while user rows get the shared profile
        /// picture.
        /// </summary>
        private void BindMessageViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position, SupportMessage message)
        {
            switch (message.UserType)
            {
                case SupportUserType.Server:
                    var serverMessageViewHolder = holder as SupportServerMessageViewHolder;
                    serverMessageViewHolder.MessageText.Text = message.MessageText;
                    serverMessageViewHolder.Id = message.Id;
                    var animationDataServer = AnimationData.FirstOrDefault(x => x.Id == message.Id);
                    if (animationDataServer != null)
                    {
                        LottieComposition composition = null;
                        switch (animationDataServer.State)
                        {
                            case SupportState.Appearing:
                                composition = lottieCompositions[0];
                                break;
                            case SupportState.Disappearing:
                                composition = lottieCompositions[1];
                                break;
                            // Finished reuses the typing-dots composition, and Normal reuses appear. Any
                            // other state passes a null composition.
                            case SupportState.Finished:
                                composition = lottieCompositions[2];
                                break;
                            case SupportState.Waiting:
                                composition = lottieCompositions[5];
                                break;
                            case SupportState.Normal:
                                composition = lottieCompositions[0];
                                break;
                        }
                        // Progress and TimeLeft let the holder continue the animation part-way
                        // through instead of restarting it.
                        serverMessageViewHolder.SetAnimationState(animationDataServer.State, animationDataServer.Progress, composition, animationDataServer.TimeLeft);
                    }
                    break;
                case SupportUserType.User:
                    var userMessageViewHolder = holder as SupportUserMessageViewHolder;
                    userMessageViewHolder.MessageText.Text = message.MessageText;
                    userMessageViewHolder.Id = message.Id;
                    var animationDataUser = AnimationData.FirstOrDefault(x => x.Id == message.Id);
                    if (animationDataUser != null)
                    {
                        userMessageViewHolder.SetAnimationState(animationDataUser.State, animationDataUser.TimeLeft);
                    }
                    if (mProfilePictureBitmap == null && !noProfilePicture)
                    {
                        // Bitmap is decoded once at 50 by 50 and cached; empty data flags
                        // noProfilePicture permanently for this adapter.
                        if (mViewModel.ProfilePictureData.Length > 0)
                        {
                            mProfilePictureBitmap = ImageUtilities.DecodeByteArray(mViewModel.ProfilePictureData, 50, 50);
                        }
                        else
                        {
                            noProfilePicture = true;
                        }
                    }
                    if (!noProfilePicture)
                    {
                        userMessageViewHolder.ImageView.SetImageBitmap(mProfilePictureBitmap);
                    }
                    break;
                default:
                    // Only SupportUserType values other than Server and User reach here; the
                    // holder is left unbound.
                    LogTrace.TaggedTrace(nameof(SupportAdapter), $"Binding for type {ViewHolderType.Message} failed, unrecognized user type: {message.UserType}");
                    break;
            }
            return;
        }

        /// <summary>
        /// Any position at or past the conversation count is the button row; an item type other
        /// than Message or Action maps to Unknown, which GetItemViewType turns into -1.
        /// </summary>
        private ViewHolderType GetViewHolderTypeFromPosition(int position)
        {
            if (position >= mConversationItems.Count)
                return ViewHolderType.Button;

            switch (mConversationItems[position].ConversationItemType)
            {
                case ConversationItemType.Message:
                    return ViewHolderType.Message;
                case ConversationItemType.Action:
                    return ViewHolderType.Action;
            }

            return ViewHolderType.Unknown;
        }
        #endregion

        /// <summary>
        /// Called from the activity's OnDestroy; stops every animation entry.
        /// </summary>
        public void CustomDispose()
        {
            foreach (var animation in AnimationData)
            {
                animation.Dispose();
            }
        }
        /// <summary>
        /// Forwarded from the activity's OnPause so timers stop while the screen is hidden.
        /// </summary>
        public void OnPause()
        {
            foreach (var animation in AnimationData)
            {
                animation.Pause();
            }
        }

        /// <summary>
        /// Forwarded from the activity's OnResume, after its base call.
        /// </summary>
        public void OnResume()
        {
            foreach (var animation in AnimationData)
            {
                animation.Resume();
            }
        }
    }
}
