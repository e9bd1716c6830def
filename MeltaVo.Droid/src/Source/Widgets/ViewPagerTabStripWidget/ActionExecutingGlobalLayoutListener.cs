/*
 * Runs a list of actions on every global layout pass of the view tree it is registered with, in
 * the order they were added. Null actions are dropped when added, and the listener never
 * unregisters itself.
 */
using Android.Views;
using System;
using System.Collections.Generic;


namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    public class ActionExecutingGlobalLayoutListener
        : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {

        public ActionExecutingGlobalLayoutListener(Action onGlobalLayoutDelegate)
            : base()
        {

            ActionsOnLayout = new List<Action>();

            if (onGlobalLayoutDelegate != null)
            {
                ActionsOnLayout.Add(onGlobalLayoutDelegate);
            }


        }

        public void AddExtraGlobalLayoutAction(Action action)
        {
            if (action != null)
            {
                ActionsOnLayout.Add(action);
            }
        }


        protected List<Action> ActionsOnLayout { get; private set; }

        public virtual void OnGlobalLayout()
        {
            if (ActionsOnLayout != null && ActionsOnLayout.Count > 0)
            {
                // Actions must not add further actions while they run, since changing the list
                // during the foreach throws.
                foreach (var action in ActionsOnLayout)
                {
                    action();
                }
            }
        }
    }
}
