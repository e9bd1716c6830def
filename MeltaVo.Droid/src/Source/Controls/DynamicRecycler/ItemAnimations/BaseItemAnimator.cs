/*
 * Implements a RecyclerView item animator that queues removals, moves, changes and additions as
 * RecyclerView reports them, then plays them in stages. The Animate* overrides record holders in
 * pending lists and put their views in a starting state. RunPendingAnimations starts removals at
 * once. Moves and changes follow after the remove duration when removals exist, and additions
 * follow after removals plus the longer of move and change. Waiting stages sit in batch lists and
 * started animations in running lists, and IsRunning stays true while any of these eleven lists
 * holds anything. Removal and addition visuals come from AnimatedViewHolder holders or from the
 * subclass's abstract methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.PropertyAnimationListeners;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.ViewHolder;
using Java.Lang;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.Helpers;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations
{
    /// <summary>
    /// Subclasses supply only the removal and addition visuals for plain holders. Queuing, staging,
    /// move and change animations, cancelling and finish reporting all happen here.
    /// </summary>
    public abstract class BaseItemAnimator : RecyclerView.ItemAnimator
    {
        #region Variables
        /// <summary>
        /// Pending lists are filled by the Animate* overrides between layout passes and emptied by
        /// RunPendingAnimations, EndAnimation or EndAnimations.
        /// </summary>
        private List<RecyclerView.ViewHolder> mPendingRemovals = new List<RecyclerView.ViewHolder>();
        private List<RecyclerView.ViewHolder> mPendingAdditions = new List<RecyclerView.ViewHolder>();
        private List<AnimationInfo.MoveInfo> mPendingMoves = new List<AnimationInfo.MoveInfo>();
        private List<AnimationInfo.ChangeInfo> mPendingChanges = new List<AnimationInfo.ChangeInfo>();

        /// <summary>
        /// Batch lists hold snapshots of pending moves, changes and additions whose runnable has
        /// been posted but has not run yet. They keep IsRunning true during the delay and let
        /// EndAnimation find a holder that is still waiting.
        /// </summary>
        private List<List<RecyclerView.ViewHolder>> mAdditionList = new List<List<RecyclerView.ViewHolder>>();
        private List<List<AnimationInfo.MoveInfo>> mMovesList = new List<List<AnimationInfo.MoveInfo>>();
        private List<List<AnimationInfo.ChangeInfo>> mChangesList = new List<List<AnimationInfo.ChangeInfo>>();

        /// <summary>
        /// Running lists hold holders whose animation has started; each entry is removed by that
        /// animation's end callback, after which DispatchFinishedWhenDone checks whether everything
        /// is idle.
        /// </summary>
        protected List<RecyclerView.ViewHolder> mAddAnimations = new List<RecyclerView.ViewHolder>();
        protected List<RecyclerView.ViewHolder> mMoveAnimations = new List<RecyclerView.ViewHolder>();
        protected List<RecyclerView.ViewHolder> mRemoveAnimations = new List<RecyclerView.ViewHolder>();
        protected List<RecyclerView.ViewHolder> mChangeAnimations = new List<RecyclerView.ViewHolder>();
        #endregion

        #region Abstract methods
        /// <summary>
        /// Called from AnimateRemove for holders that are not AnimatedViewHolder. The holder is
        /// then added to mRemoveAnimations, and in this class only OnRemoveAnimationEnded takes it
        /// out again, so the animation should end through a listener from GetDefaultRemovalListener
        /// or IsRunning never becomes false.
        /// </summary>
        public abstract void DoAnimateRemove(RecyclerView.ViewHolder holder);

        /// <summary>
        /// Counterpart for additions, called from AnimateAddition. mAddAnimations is emptied in
        /// this class only by OnAdditionAnimationEnded, which a listener from
        /// GetDefaultAdditionListener invokes.
        /// </summary>
        public abstract void DoAnimateAddition(RecyclerView.ViewHolder holder);
        #endregion

        #region Code

        /// <summary>
        /// Snapshots each pending list before starting it, so entries queued later go into a fresh
        /// batch instead of the one being played.
        /// </summary>
        public override void RunPendingAnimations()
        {
            bool removalsPending = mPendingRemovals.Count > 0;
            bool movesPending = mPendingMoves.Count > 0;
            bool changesPending = mPendingChanges.Count > 0;
            bool additionsPending = mPendingAdditions.Count > 0;

            if (!removalsPending && !movesPending && !additionsPending && !changesPending)
            {
                // Nothing to animate.
                return;
            }

            // First, remove stuff
            foreach (RecyclerView.ViewHolder holder in mPendingRemovals)
            {
                AnimateRemove(holder);
            }
            mPendingRemovals.Clear();
            // Next, move stuff
            if (movesPending)
            {
                // The copy is stored in mMovesList so the delayed runnable works on its own list
                // and the batch still counts as running while it waits.
                List<AnimationInfo.MoveInfo> moves = new List<AnimationInfo.MoveInfo>();
                moves.AddRange(mPendingMoves);
                mMovesList.Add(moves);
                mPendingMoves.Clear();
                Runnable mover = new Runnable(() =>
                {
                    foreach (AnimationInfo.MoveInfo moveInfo in moves)
                    {
                        AnimateMove(moveInfo.Holder, moveInfo.FromX, moveInfo.FromY,
                            moveInfo.ToX, moveInfo.ToY);
                    }
                    // After the batch has started, it leaves mMovesList; the holders now live in
                    // mMoveAnimations until each move ends.
                    moves.Clear();
                    mMovesList.Remove(moves);
                });
                if (removalsPending)
                {
                    // The runnable is posted on the first moved view only to borrow its animation
                    // timing; it animates every move in the batch. moves is non-empty here because
                    // movesPending was true.
                    View view = moves[0].Holder.ItemView;
                    ViewCompat.PostOnAnimationDelayed(view, mover, RemoveDuration);
                }
                else
                {
                    mover.Run();
                }
            }
            // Next, change stuff, to run in parallel with move animations
            if (changesPending)
            {
                // Changes use the same delay as moves, so both start together once removals have
                // had RemoveDuration to play.
                List<AnimationInfo.ChangeInfo> changes = new List<AnimationInfo.ChangeInfo>();
                changes.AddRange(mPendingChanges);
                mChangesList.Add(changes);
                mPendingChanges.Clear();
                Runnable changer = new Runnable(() =>
                {
                    foreach (AnimationInfo.ChangeInfo change in changes)
                    {
                        AnimateChange(change);
                    }
                    changes.Clear();
                    mChangesList.Remove(changes);
                });
                if (removalsPending)
                {
                    // The delay is posted on the old holder's view of the first change.
                    // AnimateChange does not null OldHolder, so an entry holds one when queued,
                    // and EndAnimation empties the pending list before touching a holder.
                    RecyclerView.ViewHolder holder = changes[0].OldHolder;
                    ViewCompat.PostOnAnimationDelayed(holder.ItemView, changer, RemoveDuration);
                }
                else
                {
                    changer.Run();
                }
            }
            // Next, add stuff
            if (additionsPending)
            {
                List<RecyclerView.ViewHolder> additions = new List<RecyclerView.ViewHolder>();
                additions.AddRange(mPendingAdditions);
                mAdditionList.Add(additions);
                mPendingAdditions.Clear();
                Runnable adder = new Runnable(() =>
                {
                    foreach (RecyclerView.ViewHolder holder in additions)
                    {
                        AnimateAddition(holder);
                    }
                    additions.Clear();
                    mAdditionList.Remove(additions);
                });
                // Additions wait for every earlier stage. Removals come first, and moves and
                // changes run in parallel, so only the longer of those two counts. With removals
                // of 120 and moves of 250 and no changes, totalDelay is 120 + max(250, 0) = 370.
                if (removalsPending || movesPending || changesPending)
                {
                    long removeDuration = removalsPending ? RemoveDuration : 0;
                    long moveDuration = movesPending ? MoveDuration : 0;
                    long changeDuration = changesPending ? ChangeDuration : 0;
                    long totalDelay = removeDuration + System.Math.Max(moveDuration, changeDuration);
                    View view = additions[0].ItemView;
                    ViewCompat.PostOnAnimationDelayed(view, adder, totalDelay);
                }
                else
                {
                    adder.Run();
                }
            }

        }
        #region BEGIN - C# Test
        /// <summary>
        /// Settles any animation already on this holder, prepares the view for removal and queues
        /// it. Returning true tells RecyclerView that RunPendingAnimations must be called to play
        /// it.
        /// </summary>
        public override bool AnimateDisappearance(RecyclerView.ViewHolder viewHolder,
            RecyclerView.ItemAnimator.ItemHolderInfo preLayoutInfo, RecyclerView.ItemAnimator.ItemHolderInfo postLayoutInfo)
        {
            EndAnimation(viewHolder);
            CallPreAnimatedRemove(viewHolder);
            mPendingRemovals.Add(viewHolder);
            return true;
        }

        /// <summary>
        /// fromX and fromY include any translation still on the view, so a move that interrupts
        /// another one starts from where the item is actually drawn. The Y line also writes the
        /// adjusted value back into preInfo.Top.
        /// </summary>
        public override bool AnimatePersistence(RecyclerView.ViewHolder viewHolder,
            RecyclerView.ItemAnimator.ItemHolderInfo preInfo, RecyclerView.ItemAnimator.ItemHolderInfo postInfo)
        {
            View view = viewHolder.ItemView;
            int fromX = preInfo.Left + (int)ViewCompat.GetTranslationX(view);
            int toX = postInfo.Left;

            // Example: preInfo.Top 100 with translationY 10 gives fromY 110. With postInfo.Top
            // 150, deltaY is 40, and the view is set to translationY -40 so it still draws at 110
            // until AnimateMove slides it to 0.
            int fromY = preInfo.Top = preInfo.Top + (int)ViewCompat.GetTranslationY(view);
            int toY = postInfo.Top;

            EndAnimation(viewHolder);
            int deltaX = toX - fromX;
            int deltaY = toY - fromY;
            // When the item stays in place, it is reported finished at once, and false tells
            // RecyclerView that no pending animation was queued for it.
            if (deltaX == 0 && deltaY == 0)
            {
                DispatchAnimationFinished(viewHolder);
                return false;
            }
            if (deltaX != 0)
            {
                // The negative delta offsets the view by the distance it jumped in layout, so
                // nothing visibly moves until the queued animation runs.
                ViewCompat.SetTranslationX(view, -deltaX);
            }
            if (deltaY != 0)
            {
                ViewCompat.SetTranslationY(view, -deltaY);
            }
            mPendingMoves.Add(new AnimationInfo.MoveInfo(viewHolder, fromX, fromY, toX, toY));
            return true;
        }

        /// <summary>
        /// Current translation and alpha are read before EndAnimation, because ending resets them
        /// and the fade should start from what is on screen.
        /// </summary>
        public override bool AnimateChange(RecyclerView.ViewHolder oldHolder, RecyclerView.ViewHolder newHolder, RecyclerView.ItemAnimator.ItemHolderInfo preInfo, RecyclerView.ItemAnimator.ItemHolderInfo postInfo)
        {
            float prevTranslationX = ViewCompat.GetTranslationX(oldHolder.ItemView);
            float prevTranslationY = ViewCompat.GetTranslationY(oldHolder.ItemView);
            float prevAlpha = ViewCompat.GetAlpha(oldHolder.ItemView);
            EndAnimation(oldHolder);
            // Example: preInfo.Left 0, postInfo.Left 50 and a leftover translationX of 5 give
            // deltaX 45. The new view then starts at translationX -45 and alpha 0, drawn where the
            // old one was, and AnimateChange slides it to 0 and fades it in.
            int deltaX = (int)((postInfo.Left - preInfo.Left) - prevTranslationX);
            int deltaY = (int)((postInfo.Top - preInfo.Top) - prevTranslationY);
            // recover prev translation state after ending animation
            ViewCompat.SetTranslationX(oldHolder.ItemView, prevTranslationX);
            ViewCompat.SetTranslationY(oldHolder.ItemView, prevTranslationY);
            ViewCompat.SetAlpha(oldHolder.ItemView, prevAlpha);
            // newHolder may be null, and then only the old view animates. When both are the same
            // holder, the new-view settings overwrite the restored values.
            if (newHolder != null && newHolder.ItemView != null)
            {
                EndAnimation(newHolder);
                ViewCompat.SetTranslationX(newHolder.ItemView, -deltaX);
                ViewCompat.SetTranslationY(newHolder.ItemView, -deltaY);
                ViewCompat.SetAlpha(newHolder.ItemView, 0);
            }
            mPendingChanges.Add(new AnimationInfo.ChangeInfo(oldHolder, newHolder, preInfo.Left, preInfo.Top, postInfo.Left, postInfo.Top));
            return true;
        }

        /// <summary>
        /// Mirrors AnimateDisappearance: the view is prepared through CallPreAnimatedAddition and
        /// waits in mPendingAdditions until RunPendingAnimations plays it after the other stages.
        /// </summary>
        public override bool AnimateAppearance(RecyclerView.ViewHolder viewHolder, RecyclerView.ItemAnimator.ItemHolderInfo preLayoutInfo, RecyclerView.ItemAnimator.ItemHolderInfo postLayoutInfo)
        {
            EndAnimation(viewHolder);
            CallPreAnimatedAddition(viewHolder);
            mPendingAdditions.Add(viewHolder);
            return true;
        }

        /// <summary>
        /// Ends everything known about one holder. It is taken out of pending lists, pending
        /// changes and the delayed batches, with its view reset and DispatchAnimationFinished sent
        /// for each entry found.
        /// </summary>
        public override void EndAnimation(RecyclerView.ViewHolder item)
        {
            View view = item.ItemView;
            // this will trigger end callback which should set properties to their target values.
            ViewCompat.Animate(view).Cancel();
            // Loops run backwards because matching entries are removed while iterating.
            for (int i = mPendingMoves.Count - 1; i >= 0; --i)
            {
                AnimationInfo.MoveInfo moveInfo = mPendingMoves[i];
                if (moveInfo.Holder == item)
                {
                    ViewCompat.SetTranslationX(view, 0);
                    ViewCompat.SetTranslationY(view, 0);
                    DispatchAnimationFinished(item);
                    mPendingMoves.Remove(moveInfo);
                }
            }
            // A change entry is dropped only once both its old and new holders are ended; an entry
            // shared with another holder stays for that holder.
            EndChangeAnimation(mPendingChanges, item);
            if (mPendingRemovals.Remove(item))
            {
                ViewHelper.Clear(item.ItemView);
                DispatchAnimationFinished(item);
            }
            if (mPendingAdditions.Remove(item))
            {
                ViewHelper.Clear(item.ItemView);
                DispatchAnimationFinished(item);
            }
            for (int i = mChangesList.Count - 1; i >= 0; --i)
            {
                List<AnimationInfo.ChangeInfo> changes = mChangesList[i];
                EndChangeAnimation(changes, item);
                if (changes.Count == 0)
                {
                    mChangesList.Remove(changes);
                }
            }
            // A holder appears at most once per move batch, so the inner loop stops at the first
            // match; a batch left empty is removed so it no longer counts in IsRunning.
            for (int i = mMovesList.Count - 1; i >= 0; --i)
            {
                List<AnimationInfo.MoveInfo> moves = mMovesList[i];

                for (int j = moves.Count - 1; j >= 0; --j)
                {
                    AnimationInfo.MoveInfo moveInfo = moves[j];
                    if (moveInfo.Holder == item)
                    {
                        ViewCompat.SetTranslationY(view, 0);
                        ViewCompat.SetTranslationX(view, 0);
                        DispatchAnimationFinished(item);
                        moves.Remove(moveInfo);
                        if (moves.Count == 0)
                        {
                            mMovesList.Remove(moves);
                        }
                        break;
                    }
                }
            }
            for (int i = mAdditionList.Count - 1; i >= 0; --i)
            {
                List<RecyclerView.ViewHolder> additions = mAdditionList[i];
                if (additions.Remove(item))
                {
                    ViewHelper.Clear(item.ItemView);
                    DispatchAnimationFinished(item);
                    if (additions.Count == 0)
                    {
                        mAdditionList.Remove(additions);
                    }
                }
            }

            // Ending this holder may have emptied every list, in which case the overall finish is
            // sent.
            DispatchFinishedWhenDone();
        }

        /// <summary>
        /// Ends everything at once. Pending entries are reported finished, and views waiting to
        /// move are reset to zero translation. Change entries are settled through
        /// EndChangeAnimationIfNeccesary.
        /// </summary>
        public override void EndAnimations()
        {
            int count = mPendingMoves.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                AnimationInfo.MoveInfo item = mPendingMoves[i];
                View view = item.Holder.ItemView;
                ViewCompat.SetTranslationX(view, 0);
                ViewCompat.SetTranslationY(view, 0);
                DispatchAnimationFinished(item.Holder);
                mPendingMoves.Remove(item);
            }
            count = mPendingRemovals.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                RecyclerView.ViewHolder item = mPendingRemovals[i];
                DispatchAnimationFinished(item);
                mPendingRemovals.Remove(item);
            }
            count = mPendingAdditions.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                RecyclerView.ViewHolder item = mPendingAdditions[i];
                DispatchAnimationFinished(item);
                mPendingAdditions.Remove(item);
            }
            count = mPendingChanges.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                AnimationInfo.ChangeInfo item = mPendingChanges[i];
                EndChangeAnimationIfNeccesary(item);
            }
            mPendingChanges.Clear();
            // If nothing was posted or started, there are no batches or running animations to
            // stop, so it returns without sending DispatchAnimationsFinished.
            if (!IsRunning)
            {
                return;
            }
            // Batches still waiting for their delayed runnable are finished by hand, so that when
            // the runnable later runs, its list is already empty and it animates nothing.
            int listCount = mMovesList.Count;
            for (int i = listCount - 1; i >= 0; i--)
            {
                List<AnimationInfo.MoveInfo> moves = mMovesList[i];
                count = moves.Count;
                for (int j = count - 1; j >= 0; j--)
                {
                    AnimationInfo.MoveInfo moveInfo = moves[j];
                    RecyclerView.ViewHolder item = moveInfo.Holder;
                    View view = item.ItemView;
                    ViewCompat.SetTranslationX(view, 0);
                    ViewCompat.SetTranslationY(view, 0);
                    DispatchAnimationFinished(item);
                    moves.Remove(moveInfo);
                    if (moves.Count == 0)
                    {
                        mMovesList.Remove(moves);
                    }
                }
            }
            listCount = mAdditionList.Count;
            for (int i = listCount - 1; i >= 0; i--)
            {
                List<RecyclerView.ViewHolder> additions = mAdditionList[i];
                count = additions.Count;
                for (int j = count - 1; j >= 0; j--)
                {
                    RecyclerView.ViewHolder item = additions[j];
                    View view = item.ItemView;
                    // Waiting additions are forced to full alpha, since they have not yet started
                    // the animation that would show them.
                    ViewCompat.SetAlpha(view, 1);
                    DispatchAnimationFinished(item);
                    additions.Remove(item);
                    if (additions.Count == 0)
                    {
                        mAdditionList.Remove(additions);
                    }
                }
            }
            listCount = mChangesList.Count;
            for (int i = listCount - 1; i >= 0; i--)
            {
                List<AnimationInfo.ChangeInfo> changes = mChangesList[i];
                count = changes.Count;
                for (int j = changes.Count - 1; j >= 0; j--)
                {
                    AnimationInfo.ChangeInfo change = changes[j];
                    EndChangeAnimationIfNeccesary(change);
                    if (changes.Count == 0)
                    {
                        mChangesList.Remove(changes);
                    }
                }
            }

            // Running animations are stopped last. Cancelling runs each animation's listener,
            // whose end callbacks reset the view and remove the holder from its running list.
            CancelAll(mRemoveAnimations);
            CancelAll(mMoveAnimations);
            CancelAll(mAddAnimations);
            CancelAll(mChangeAnimations);

            // Sent unconditionally here, since every list has been emptied or cancelled above.
            DispatchAnimationsFinished();

        }


        #endregion END - C# Test
        /// <summary>
        /// Walks backwards because cancelling can run an end callback that removes the holder from
        /// this same list.
        /// </summary>
        void CancelAll(List<RecyclerView.ViewHolder> holders)
        {
            for (int i = holders.Count - 1; i >= 0; --i)
            {
                ViewCompat.Animate(holders[i].ItemView).Cancel();
            }
        }

        /// <summary>
        /// Ends the given holder's part in every change of the list. An entry is removed only when
        /// both its holders are gone, so the other side's animation can still be ended later.
        /// </summary>
        void EndChangeAnimation(List<AnimationInfo.ChangeInfo> changes, RecyclerView.ViewHolder holder)
        {
            for (int i = changes.Count - 1; i >= 0; --i)
            {
                AnimationInfo.ChangeInfo changeInfo = changes[i];
                if (EndChangeAnimationIfNeccesary(changeInfo, holder))
                {
                    if (changeInfo.OldHolder == null && changeInfo.NewHolder == null)
                    {
                        changes.Remove(changeInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Ends both sides of one change, old first and then new, skipping sides already cleared.
        /// </summary>
        void EndChangeAnimationIfNeccesary(AnimationInfo.ChangeInfo changeInfo)
        {
            if (changeInfo.OldHolder != null)
                EndChangeAnimationIfNeccesary(changeInfo, changeInfo.OldHolder);
            if (changeInfo.NewHolder != null)
                EndChangeAnimationIfNeccesary(changeInfo, changeInfo.NewHolder);
        }

        bool EndChangeAnimationIfNeccesary(AnimationInfo.ChangeInfo info, RecyclerView.ViewHolder holder)
        {
            if (info.NewHolder == holder)
            {
                info.NewHolder = null;
            }
            else if (info.OldHolder == holder)
            {
                info.OldHolder = null;
            }
            else
            {
                return false;
            }
            ViewCompat.SetAlpha(holder.ItemView, 1);
            ViewCompat.SetTranslationX(holder.ItemView, 0);
            ViewCompat.SetTranslationY(holder.ItemView, 0);
            DispatchAnimationFinished(holder);
            return true;
        }

        /// <summary>
        /// True while any pending, batch or running list holds an entry. DispatchFinishedWhenDone
        /// and EndAnimations use it to decide whether all work is over.
        /// </summary>
        public override bool IsRunning
        {
            get
            {
                return mPendingAdditions.Count != 0 ||
                       mPendingChanges.Count != 0 ||
                       mPendingMoves.Count != 0 ||
                       mPendingRemovals.Count != 0 ||
                       mMoveAnimations.Count != 0 ||
                       mRemoveAnimations.Count != 0 ||
                       mAddAnimations.Count != 0 ||
                       mChangeAnimations.Count != 0 ||
                       mMovesList.Count != 0 ||
                       mAdditionList.Count != 0 ||
                       mChangesList.Count != 0;
            }
        }

        #region Private methods
        /// <summary>
        /// The view is reset first, then either the AnimatedViewHolder or the OnPreAnimatedRemove
        /// hook gets to set its starting state before the removal is queued.
        /// </summary>
        private void CallPreAnimatedRemove(RecyclerView.ViewHolder holder)
        {
            ViewHelper.Clear(holder.ItemView);
            if (IsAnimatedViewHolder(holder))
            {
                ((AnimatedViewHolder)holder).OnPreAnimateRemoval();
            }
            else
            {
                OnPreAnimatedRemove(holder);
            }
        }

        /// <summary>
        /// Runs when RunPendingAnimations reaches the removal stage. The holder joins
        /// mRemoveAnimations whichever path animates it, and leaves it only through
        /// OnRemoveAnimationEnded.
        /// </summary>
        private void AnimateRemove(RecyclerView.ViewHolder viewHolder)
        {
            if (IsAnimatedViewHolder(viewHolder))
            {
                ((AnimatedViewHolder)viewHolder).AnimateRemoveImpl(GetDefaultRemovalListener(viewHolder));
            }
            else
            {
                DoAnimateRemove(viewHolder);
            }
            mRemoveAnimations.Add(viewHolder);


        }

        #region BEGIN - C# Test

        /// <summary>
        /// The view starts at the negative offset set by AnimatePersistence and animates back to
        /// zero translation over MoveDuration. Only axes that actually moved get a target.
        /// </summary>
        private void AnimateMove(RecyclerView.ViewHolder viewHolder, int fromX, int fromY, int toX,
            int toY)
        {
            View view = viewHolder.ItemView;
            int deltaX = toX - fromX;
            int deltaY = toY - fromY;
            if (deltaX != 0)
            {
                ViewCompat.Animate(view).TranslationX(0);
            }
            if (deltaY != 0)
            {
                ViewCompat.Animate(view).TranslationY(0);
            }
            mMoveAnimations.Add(viewHolder);
            var animation = ViewCompat.Animate(view);
            animation.SetDuration(MoveDuration);
            var dispatcher = new EventRaisingAnimatorListener(viewHolder);
            // Start and end go through RecyclerView's per-holder dispatch; cancel re-targets zero
            // translation on the moved axes.
            dispatcher.OnAnimationStarted += (_, e)
                => DispatchAnimationStarted(e.ViewHolder);
            dispatcher.OnAnimationCanceled += (_, e) =>
            {
                if (deltaX != 0) ViewCompat.Animate(view).TranslationX(0);
                if (deltaY != 0) ViewCompat.Animate(view).TranslationY(0);
            };
            dispatcher.OnAnimationEnded += (_, e) =>
            {
                // Detaches this listener so later animations started on the same view do not
                // report through it.
                animation.SetListener(null);
                DispatchAnimationFinished(e.ViewHolder);
                mMoveAnimations.Remove(e.ViewHolder);
                DispatchFinishedWhenDone();
            };
            animation.SetListener(dispatcher);
            animation.Start();
        }

        /// <summary>
        /// The old view slides by the layout offset while fading to alpha 0, and the new view
        /// slides from its negative offset to zero while fading to 1. Both run for ChangeDuration
        /// and on end reset alpha and translation.
        /// </summary>
        private void AnimateChange(AnimationInfo.ChangeInfo changeInfo)
        {
            RecyclerView.ViewHolder holder = changeInfo.OldHolder;
            View view = holder == null ? null : holder.ItemView;
            RecyclerView.ViewHolder newHolder = changeInfo.NewHolder;
            View newView = newHolder == null ? null : newHolder.ItemView;
            if (view != null)
            {
                // Each side joins mChangeAnimations and leaves it in its own end callback.
                mChangeAnimations.Add(changeInfo.OldHolder);
                var oldViewAnimation = ViewCompat.Animate(view).SetDuration(
                    ChangeDuration);
                oldViewAnimation.TranslationX(changeInfo.ToX - changeInfo.FromX);
                oldViewAnimation.TranslationY(changeInfo.ToY - changeInfo.FromY);
                oldViewAnimation.Alpha(0);
                var dispatcher = new EventRaisingAnimatorListener(changeInfo.OldHolder);
                dispatcher.OnAnimationStarted += (_, e) =>
                    DispatchAnimationStarted(e.ViewHolder);
                dispatcher.OnAnimationEnded += (_, e) =>
                {
                    oldViewAnimation.SetListener(null);
                    ViewCompat.SetAlpha(view, 1);
                    ViewCompat.SetTranslationX(view, 0);
                    ViewCompat.SetTranslationY(view, 0);
                    DispatchAnimationFinished(e.ViewHolder);
                    mChangeAnimations.Remove(e.ViewHolder);
                    DispatchFinishedWhenDone();
                };
                oldViewAnimation.SetListener(dispatcher);
                oldViewAnimation.Start();
            }
            if (newView != null)
            {
                // When old and new are the same holder, it is added only once, because it is
                // already in mChangeAnimations from the old-view branch.
                if (newHolder != holder)
                {
                    mChangeAnimations.Add(changeInfo.NewHolder);
                }
                var newViewAnimation = ViewCompat.Animate(newView).SetDuration(
                       ChangeDuration);
                newViewAnimation.TranslationX(0);
                newViewAnimation.TranslationY(0);
                newViewAnimation.Alpha(1);
                var dispatcher = new EventRaisingAnimatorListener(changeInfo.NewHolder);
                dispatcher.OnAnimationStarted += (_, e) =>
                    DispatchAnimationStarted(e.ViewHolder);
                dispatcher.OnAnimationEnded += (_, e) =>
                {
                    newViewAnimation.SetListener(null);
                    ViewCompat.SetAlpha(newView, 1);
                    ViewCompat.SetTranslationX(newView, 0);
                    ViewCompat.SetTranslationY(newView, 0);
                    DispatchAnimationFinished(e.ViewHolder);
                    mChangeAnimations.Remove(e.ViewHolder);
                    DispatchFinishedWhenDone();
                };
                newViewAnimation.SetListener(dispatcher);
                newViewAnimation.Start();
            }
        }

        #region Call remove and add animatedholder methods
        /// <summary>
        /// Same preparation as CallPreAnimatedRemove, but for additions: the view is reset, then
        /// the holder or the OnPreAnimatedAddition hook sets the state the addition starts from.
        /// </summary>
        private void CallPreAnimatedAddition(RecyclerView.ViewHolder holder)
        {
            ViewHelper.Clear(holder.ItemView);
            if (IsAnimatedViewHolder(holder))
            {
                ((AnimatedViewHolder)holder).OnPreAnimateAddition();
            }
            else
            {
                OnPreAnimatedAddition(holder);
            }
        }


        #endregion

        #region Animation specific code
        /// <summary>
        /// Runs from the delayed addition runnable; like AnimateRemove, it records the holder in
        /// mAddAnimations whichever path animates it.
        /// </summary>
        private void AnimateAddition(RecyclerView.ViewHolder holder)
        {
            if (IsAnimatedViewHolder(holder))
            {
                ((AnimatedViewHolder)holder).AnimateAddImpl(GetDefaultAdditionListener(holder));
            }
            else
            {
                DoAnimateAddition(holder);
            }
            mAddAnimations.Add(holder);
        }
        #endregion

        #region Addition and Removal animation listeners
        /// <summary>
        /// Builds a listener wired to the addition handlers below. Using it is what lets an
        /// addition report its start, remove its holder from mAddAnimations and trigger the overall
        /// finish check.
        /// </summary>
        protected ActionableAnimatorListener GetDefaultAdditionListener(RecyclerView.ViewHolder holder)
        {

            return new ActionableAnimatorListener(holder,
                OnAdditionAnimationStarted, OnAdditionAnimationCanceled, OnAdditionAnimationEnded);
        }

        private void OnAdditionAnimationStarted(ViewHolderAnimationInfo info)
        {
            DispatchAnimationStarted(info.ViewHolder);
        }

        /// <summary>
        /// On cancel the view is only reset; the finished report and list removal happen in the end
        /// handler.
        /// </summary>
        private void OnAdditionAnimationCanceled(ViewHolderAnimationInfo info)
        {
            ViewHelper.Clear(info.View);
        }
        /// <summary>
        /// Resets the view, reports the holder finished, drops it from mAddAnimations and sends
        /// DispatchAnimationsFinished if nothing else is running.
        /// </summary>
        private void OnAdditionAnimationEnded(ViewHolderAnimationInfo info)
        {
            ViewHelper.Clear(info.View);
            DispatchAnimationFinished(info.ViewHolder);
            mAddAnimations.Remove(info.ViewHolder);
            DispatchFinishedWhenDone();
        }

        /// <summary>
        /// Removal counterpart of GetDefaultAdditionListener, tied to mRemoveAnimations through the
        /// handlers below.
        /// </summary>
        protected ActionableAnimatorListener GetDefaultRemovalListener(RecyclerView.ViewHolder holder)
        {
            return new ActionableAnimatorListener(holder,
                OnRemoveAnimationStarted, OnRemoveAnimationCanceled, OnRemoveAnimationEnded);
        }

        private void OnRemoveAnimationStarted(ViewHolderAnimationInfo info)
        {
            DispatchAnimationStarted(info.ViewHolder);
        }

        private void OnRemoveAnimationCanceled(ViewHolderAnimationInfo info)
        {
            ViewHelper.Clear(info.View);
        }
        /// <summary>
        /// Same sequence as OnAdditionAnimationEnded, but for mRemoveAnimations.
        /// </summary>
        private void OnRemoveAnimationEnded(ViewHolderAnimationInfo info)
        {
            ViewHelper.Clear(info.View);
            DispatchAnimationFinished(info.ViewHolder);
            mRemoveAnimations.Remove(info.ViewHolder);
            DispatchFinishedWhenDone();
        }
        #endregion
        #endregion END - C# Test
        #region Helper methods

        /// <summary>
        /// Type test only; true selects the holder's own AnimateAddImpl or AnimateRemoveImpl and
        /// pre-animation methods over the abstract and virtual ones here.
        /// </summary>
        private bool IsAnimatedViewHolder(RecyclerView.ViewHolder viewholder)
        {
            return viewholder as AnimatedViewHolder != null;
        }

        /// <summary>
        /// Called after each holder ends so that the last animation to finish sends the single
        /// all-done notice.
        /// </summary>
        private void DispatchFinishedWhenDone()
        {
            if (!IsRunning)
            {
                DispatchAnimationsFinished();
            }
        }
        #endregion

        #endregion

        #endregion

        #region Virtual methods

        /// <summary>
        /// Called only for holders that are not AnimatedViewHolder, after ViewHelper.Clear and
        /// before the holder is queued for removal. It does nothing by default.
        /// </summary>
        protected virtual void OnPreAnimatedRemove(RecyclerView.ViewHolder holder)
        {
        }

        /// <summary>
        /// Addition counterpart, called from CallPreAnimatedAddition for plain holders before they
        /// wait in mPendingAdditions.
        /// </summary>
        protected virtual void OnPreAnimatedAddition(RecyclerView.ViewHolder holder)
        {
        }
        #endregion
    }
}
