/*
 * Plays a short falling-presents animation over the current top activity. Each public effect picks
 * a drawable name prefix, builds six image views, adds them to that activity's decor view, and
 * starts one round of animation unless a round is still running. The flags hasDrawableBeenSet and
 * haveViewsBeenAddedToDecor make repeated setup calls do nothing. isBusy and finishedViewCount
 * track the running round: each view's completion callback raises the count, and the round ends
 * when all six have reported. Because drawables are set only once, whichever effect runs first
 * fixes the images for the life of the instance.
 */
using System;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core.Plugins.SpecialDay;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace MeltaVo.Droid.Source.Plugins.SpecialDay
{
    public class SpecialDayEffect : ISpecialDayEffect
    {
        #region variables

        /// <summary>
        /// Stays null until SetDrawablesIfNeeded finds an activity, and every other method returns
        /// early while it is null.
        /// </summary>
        private ImageView[] images;

        private Random rng;
        private bool hasDrawableBeenSet;
        private bool haveViewsBeenAddedToDecor;
        private bool isBusy;
        /// <summary>
        /// Never reset, so the GlobalLayout handler repositions the images only on the first layout
        /// event this instance sees.
        /// </summary>
        private bool onGlobalLayoutChanged;
        private int finishedViewCount;

        private ViewGroup decorView;

        #endregion
        
        #region constructor

        public SpecialDayEffect()
        {
            rng = new Random();
        }

        #endregion

        public void ChristmasEffect()
        {
            SetDrawablesIfNeeded("santa_present_");

            AddViewsToDecorIfNeeded();
            StartAnimatingIfNotBusy();
        }

        public void SinterklaasEffect()
        {
            SetDrawablesIfNeeded("sint_present_");

            AddViewsToDecorIfNeeded();
            StartAnimatingIfNotBusy();
        }

        private void StartAnimatingIfNotBusy()
        {
            if (images == null)
            {
                return;
            }

            if (!isBusy)
            {
                isBusy = true;
                finishedViewCount = 0;

                //let them fall down all the way to the bottom
                int decorWidth = (int)decorView.GetX();
                // X positions are drawn from the decor's left edge (decorWidth) to its right edge.
                // For example, X 0 and width 1080 give the range 0 to 1080 minus the image width.
                int decorGoalX = (int)decorView.GetX() + decorView.Width;

                // A null window token means the decor is no longer attached to a window, so the
                // views are removed and re-added, which fetches the current activity's decor
                // again.
                if (decorView.WindowToken == null)
                {
                    //back online? no window token
                    RemoveViewsFromDecor();
                    AddViewsToDecorIfNeeded();
                }

                if (images == null)
                {
                    return;
                }

                for (int i = 0; i < images.Length; i++)
                {
                    int screenImageWidth = images[i].MeasuredWidth;
                    // Next's upper bound is exclusive, so the image's left edge is chosen such
                    // that the image's full width fits inside the decor.
                    int randomX = rng.Next(decorWidth, decorGoalX - screenImageWidth);

                    images[i].SetX(randomX);
                    // Each image starts just above the top edge, fully out of view.
                    images[i].SetY(-images[i].MeasuredHeight);

                    AnimationAction onDone = ViewHasFinishedAnimating;

                    // A random duration in [1800, 2400) and a start offset in [0, 300) keep the
                    // six images from moving in lockstep.
                    int duration = rng.Next(1800, 2400);
                    int timeOffset = rng.Next(0, 300);

                    // Each image moves vertically by the decor's measured height, carrying it from
                    // just above the top edge to the bottom, and onDone counts the completion.
                    AnimationUtilities.DoTranslationAnimation(
                        images[i],
                        Translation.Vertical,
                        decorView.MeasuredHeight,
                        true,
                        onDone,
                        duration,
                        timeOffset);
                }
            }
        }

        private void ViewHasFinishedAnimating()
        {
            finishedViewCount++;

            // After all six callbacks isBusy clears, so the next effect call can start a new
            // round. After only five, the count is 5 and further calls are ignored.
            if (finishedViewCount == images.Length)
            {
                isBusy = false;
            }
        }

        private void SetDrawablesIfNeeded(string drawableLocation)
        {
            if (hasDrawableBeenSet)
            {
                return;
            }

            IMvxAndroidCurrentTopActivity currentTopActivity =
                DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();

            Activity activity = currentTopActivity?.Activity;

            if (activity == null)
            {
                return;
            }

            // Fixed at six images, matching drawable names that end in 1 through 6.
            images = new ImageView[6];

            for (int i = 0; i < images.Length; i++)
            {
                images[i] = new ImageView(activity.ApplicationContext);
                images[i].SetScaleType(ImageView.ScaleType.FitXy);

                images[i].LayoutParameters = new LinearLayout.LayoutParams(
                    LinearLayout.LayoutParams.WrapContent,
                    LinearLayout.LayoutParams.WrapContent);
            }

            for (int i = 0; i < images.Length; i++)
            {
                // Names are 1-based: the prefix santa_present_ yields santa_present_1 through
                // santa_present_6.
                string drawableName = drawableLocation + (i + 1);
                
                images[i].SetDrawableByName(Application.Context, drawableName);
            }

            // Set only on success, so a call made while no activity is available can retry later.
            // Once the flag is set, a different prefix is ignored.
            hasDrawableBeenSet = true;
        }

        private void RemoveViewsFromDecor()
        {
            if (images == null)
            {
                return;
            }

            for (int i = 0; i < images.Length; i++)
            {
                decorView.RemoveView(images[i]);
            }

            // Clearing the flag lets AddViewsToDecorIfNeeded attach the views again.
            haveViewsBeenAddedToDecor = false;
        }

        private void AddViewsToDecorIfNeeded()
        {
            if (images == null)
            {
                return;
            }

            if (haveViewsBeenAddedToDecor)
            {
                return;
            }

            IMvxAndroidCurrentTopActivity currentTopActivity =
                DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();

            Activity activity = currentTopActivity?.Activity;

            if (activity == null)
            {
                return;
            }

            // StartAnimatingIfNotBusy and RemoveViewsFromDecor use the decor stored here, so it
            // must belong to the activity the images are attached to.
            decorView = (ViewGroup)activity.Window.DecorView;

            //use global layout listener
            decorView.ViewTreeObserver.GlobalLayout += delegate
            {
                // A new handler is subscribed on each successful add, but this flag stops all but
                // the first from moving the images.
                if (!onGlobalLayoutChanged)
                {
                    onGlobalLayoutChanged = true;

                    for (int i = 0; i < images.Length; i++)
                    {
                        //put them above the screen
                        images[i].SetY(-images[i].MeasuredHeight);
                    }
                }
            };

            // Adding the images to the decor places them over the activity's whole window content.
            for (int i = 0; i < images.Length; i++)
            {
                decorView.AddView(images[i]);
            }

            haveViewsBeenAddedToDecor = true;
        }
    }
}
