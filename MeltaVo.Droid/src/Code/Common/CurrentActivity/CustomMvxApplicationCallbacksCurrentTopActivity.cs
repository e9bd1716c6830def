/*
 * Keeps track of which activity was most recently reported as current, so the MvvmCross
 * current-activity lookup can choose between several entries marked current. Status updates,
 * finishes and destroys keep latestCurrentActivity in step with the base activity list.
 * GetCurrentActivity uses it only to break a tie.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views;
using Plugin.CurrentActivity;

namespace MeltaVo.Droid.Code.Common.CurrentActivity
{
    public class CustomMvxApplicationCallbacksCurrentTopActivity : MvxApplicationCallbacksCurrentTopActivity, ICustomAndroidCurrentTopActivity, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Last activity reported as current. It is cleared when that same activity stops being
        /// current or is destroyed.
        /// </summary>
        protected Activity latestCurrentActivity;

        /// <summary>
        /// Finishing marks the activity as not current. That also clears latestCurrentActivity when
        /// it is the same activity.
        /// </summary>
        void ICustomAndroidCurrentTopActivity.OnActivityFinished(Activity activity)
        {
            UpdateActivityListItem(activity, false);
        }

        void Application.IActivityLifecycleCallbacks.OnActivityDestroyed(Activity activity)
        {         
            base.OnActivityDestroyed(activity);
            
            if (activity == latestCurrentActivity)
            {
                latestCurrentActivity = null;
            }
        }

        /// <summary>
        /// The field is updated before the base list, so the two agree once this returns. An update
        /// for any other activity that is not current leaves the field unchanged.
        /// </summary>
        protected override void UpdateActivityListItem(Activity activity, bool isCurrent)
        {
            if (isCurrent)
            {
                latestCurrentActivity = activity;
            } else if (activity == latestCurrentActivity)
            {
                latestCurrentActivity = null;
            }
            
            base.UpdateActivityListItem(activity, isCurrent);
        }

        protected override Activity GetCurrentActivity()
        {
            if (Activities.Count > 0)
            {                
                var currentActivities = Activities.Where(x => x.Value.IsCurrent);
                if (currentActivities.Count() == 1)
                {                    
                    var currentActivity = currentActivities.First();
                    return currentActivity.Value.Activity;
                }

                if (currentActivities.Count() > 1)
                {
                    foreach (var keyValuePair in currentActivities)
                    {
                        // With several current entries, say A and B where B was reported last, B
                        // is returned. If no latest is known, the first current entry wins. If the
                        // latest is not among them, the first current entry is returned below.
                        if (keyValuePair.Value.IsCurrent && (keyValuePair.Value.Activity == latestCurrentActivity || latestCurrentActivity == null))
                        {
                            return keyValuePair.Value.Activity;
                        }
                    }
                    
                    var currentActivity = currentActivities.First();
                    return currentActivity.Value.Activity;
                }
            }

            return null;
        }
    }
}
