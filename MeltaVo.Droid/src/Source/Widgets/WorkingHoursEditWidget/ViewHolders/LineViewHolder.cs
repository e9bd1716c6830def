/*
 * Serves as the base for the editor's line holders: it keeps the line layout, runs an action over
 * each non-null view in a per-day dictionary, and ties subclass cleanup to disposal. Destruct
 * calls the DoDestruct hook and records that it ran, so Dispose(true) calls it only when it hasn't
 * already run.
 */
using Android.Views;
using MeltaVo.Droid.Source.Layouts;
using System;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.ViewHolders
{
    public abstract class LineViewHolder : Java.Lang.Object
    {
        private bool destructed = false;

        protected LineViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected LineViewHolder(RestrictableLinearLayout lineLayout)
        {
            LineLayout = lineLayout;
        }

        public RestrictableLinearLayout LineLayout { get; private set; }

        protected void DoForeachView<T>(Dictionary<HourEditDay, T> views, Action<T> action) where T : View
        {
            foreach(var item in views)
            {
                if(item.Value != null)
                {
                    action.Invoke(item.Value);
                }
            }
        }

        public void Destruct()
        {
            DoDestruct();
            destructed = true;
        }

        public virtual void DoDestruct() { }

        protected override void Dispose(bool disposing)
        {
            // A false disposing flag comes from finalization, where managed views shouldn't be
            // touched, so cleanup runs only on an explicit dispose.
            if(disposing && !destructed)
            {
                Destruct();
            }
            base.Dispose(disposing);
        }
    }
}
