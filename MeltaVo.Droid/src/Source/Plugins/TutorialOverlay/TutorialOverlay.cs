/*
 * Puts a tutorial overlay view on top of whichever activity MvvmCross reports as topmost, adding
 * it to that activity's content root. The last overlay created is kept so that Hide can dismiss
 * it.
 */
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using MvvmCross.Platforms.Android;
using MileFen.Droid;
using MeltaVo.Core.Plugins.TutorialOverlay;
using static Android.Resource;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Extensions;
using Android.Animation;

namespace MeltaVo.Droid.Source.Plugins.TutorialOverlay
{
    public class TutorialOverlay : ITutorialOverlay
    {
        private TutorialOverlayView tutorialView;

        public void Hide()
        {
            tutorialView?.Hide();
        }

        public void Show(string buttonTitle, string text, int x, int y, int height, Action onClosed)
        {
            var activity = GetCurrentTopActivity();
            // With no top activity nothing is added, and onClosed is never handed to a view.
            if (activity != null)
            {
                var rootView = activity.FindViewById(Android.Resource.Id.Content) as ViewGroup;
                // height is passed for both size arguments. Each Show replaces the stored
                // reference, so Hide reaches only the newest overlay.
                tutorialView = new TutorialOverlayView(activity, x, y, height, height, buttonTitle, text, onClosed);
                rootView.AddView(tutorialView);
            }
        }

        private Activity GetCurrentTopActivity()
        {
            var currentActivity = DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();
            if (currentActivity != null)
            {
                return currentActivity.Activity;
            }

            return default;
        }
    }
}
