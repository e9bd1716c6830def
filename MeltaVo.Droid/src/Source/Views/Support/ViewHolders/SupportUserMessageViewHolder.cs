/*
 * Animates the avatar image of a support-chat message sent by the user, in a widget looked up by
 * the constructor. SetAnimationState scales the image in on Waiting, scales it out on Disappearing
 * and restores full scale on Hidden and Normal, while Appearing, Updating and Typing leave it
 * untouched. A justDisappeared flag, set by the disappear animation and cleared on Hidden, is
 * passed to each HideImage call.
 */
using Android.Animation;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

using Com.Airbnb.Lottie;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;

using MeltaVo.Core.Model.Support.Enums;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Views.Support.ViewHolders
{
    public class SupportUserMessageViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; private set; }
        public AppCompatTextView MessageText { get; private set; }
        public int Id { get; set; }

        SupportState mState;

        public ChatMessageWidgetView chatMessageWidgetView;

        bool justDisappeared;

        public SupportUserMessageViewHolder(View view) : base(view)
        {
            chatMessageWidgetView = view.FindViewById<ChatMessageWidgetView>(Resource.Id.supportUserMessageWidget);

            ImageView = chatMessageWidgetView.ImageView;
            MessageText = chatMessageWidgetView.ChatMessageTextView;
        }

        /// <summary>
        /// animationDuration is used only by Waiting and Disappearing, each of which takes a
        /// fraction of it.
        /// </summary>
        public void SetAnimationState(SupportState state, long animationDuration)
        {
            mState = state;

            switch (mState)
            {
                case SupportState.Waiting:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    StartAppearingAnimation(animationDuration);
                    break;
                case SupportState.Appearing:
                    // do nothing
                    break;
                case SupportState.Updating:
                     //do nothing
                    break;
                case SupportState.Disappearing:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    StartDisappearingAnimation(animationDuration);
                    break;
                case SupportState.Hidden:
                    chatMessageWidgetView.HideImage(true, justDisappeared);
                    justDisappeared = false;
                    ResetImageView();
                    break;
                case SupportState.Normal:
                    chatMessageWidgetView.HideImage(false, justDisappeared);
                    ResetImageView();
                    break;
                case SupportState.Typing:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// Starts from zero scale and grows over 40% of the duration, e.g. 500ms gives a 200ms
        /// appear; HideImage receives true here whatever justDisappeared holds.
        /// </summary>
        void StartAppearingAnimation(long animationDuration)
        {
            ImageView.ScaleX = 0;
            ImageView.ScaleY = 0;
            chatMessageWidgetView.HideImage(false, true);

            var animation = (long)(animationDuration * 0.4);
            ImageView.DoAppearAnimation(true, null, animation);
        }

        /// <summary>
        /// Resets to full scale so the shrink starts from normal size, then shrinks over 90% of the
        /// duration, e.g. 450ms of 500ms.
        /// </summary>
        void StartDisappearingAnimation(long animationDuration)
        {
            ResetImageView();
            justDisappeared = true;

            var animation = (long)(animationDuration * 0.9);
            ImageView.DoDisappearAnimation(true, null, animation);
        }

        void ResetImageView()
        {
            ImageView.ScaleX = 1;
            ImageView.ScaleY = 1;
        }
    }
}
