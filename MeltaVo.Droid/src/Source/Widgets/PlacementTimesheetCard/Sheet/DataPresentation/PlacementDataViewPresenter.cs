/*
 * Keeps a record of the click handlers a presenter attaches to views so they can all be detached
 * later. ApplyClickHandler and UnsetClickHandler update the view's Click event and the dictionary
 * together. ClearAllClickHandlers detaches every recorded handler and then empties the record, and
 * ClearAll does that before removing a group's child views.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Java.Lang;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.Sheet.DataPresentation
{
    public abstract class PlacementDataViewPresenter : Java.Lang.Object
    {
        protected PlacementDataViewPresenter(IntPtr javaRefence, JniHandleOwnership transfer) : base(javaRefence, transfer)
        {
        }

        /// <summary>
        /// The dictionary is created only here; the JNI handle constructor leaves it null.
        /// </summary>
        protected PlacementDataViewPresenter()
        {
            registeredClickHandlers = new Dictionary<View, EventHandler>();
        }

        /// <summary>
        /// Keeps at most one recorded handler per view. Applying a new handler first detaches the
        /// old one, so clicks never fire both.
        /// </summary>
        protected void ApplyClickHandler(View view, EventHandler handler)
        {
            if (registeredClickHandlers.ContainsKey(view))
            {
                view.Click -= registeredClickHandlers[view];
                registeredClickHandlers[view] = handler;
            }
            else
            {
                registeredClickHandlers.Add(view, handler);
            }

            view.Click += handler;
        }

        protected void UnsetClickHandler(View view, EventHandler handler)
        {
            // Detaches the handler given by the caller; the recorded entry for the view is dropped
            // either way.
            view.Click -= handler;

            if (registeredClickHandlers.ContainsKey(view))
            {
                registeredClickHandlers.Remove(view);
            }
        }

        /// <summary>
        /// Detaches handlers even when viewGroup is null. Returns true only if the child views were
        /// removed.
        /// </summary>
        protected virtual bool ClearAll(ViewGroup viewGroup)
        {
            ClearAllClickHandlers();
            if (viewGroup != null)
            {
                viewGroup.RemoveAllViews();
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Clears all click handlers from views to prevent memory leaks
        /// </summary>
        public void ClearAllClickHandlers()
        {
            // The handlers are detached while the entries still exist, and the dictionary is
            // cleared only after that loop has finished.
            RemoveAllClickHandlers();
            registeredClickHandlers.Clear();
        }

        private void RemoveAllClickHandlers()
        {
            foreach (var x in registeredClickHandlers)
            {
                x.Key.Click -= x.Value;
            }
        }

        protected Dictionary<View, EventHandler> registeredClickHandlers;
    }
}
