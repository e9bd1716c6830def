/*
 * Binds the row of seven day-name labels of the working-hours editor, looking each one up by
 * resource id once in the constructor and keeping them per day. The text, colour, size and
 * visibility setters act on every label found, and DoDestruct only empties the lookup.
 */
using Android.Views;
using AndroidX.AppCompat.Widget;
using MeltaVo.Droid.Source.Layouts;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.ViewHolders
{
    public class LabelLineViewHolder : LineViewHolder
    {
        private Dictionary<HourEditDay, AppCompatTextView> dayViewDictionary;
        public LabelLineViewHolder(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Takes the llHourEditLabel layout from parent as LineLayout, then resolves the labels
        /// inside it; the dictionary is created first so ResolveViews can fill it.
        /// </summary>
        public LabelLineViewHolder(View parent) : base(parent.FindViewById<RestrictableLinearLayout>(Resource.Id.llHourEditLabel))
        {
            dayViewDictionary = new Dictionary<HourEditDay, AppCompatTextView>();
            ResolveViews(LineLayout);
        }

        private void ResolveViews(View parent)
        {
            dayViewDictionary.Add(HourEditDay.Monday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDayMonday));
            dayViewDictionary.Add(HourEditDay.Tuesday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDayTuesday));
            dayViewDictionary.Add(HourEditDay.Wednesday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDayWednesday));
            dayViewDictionary.Add(HourEditDay.Thursday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDayThursday));
            dayViewDictionary.Add(HourEditDay.Friday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDayFriday));
            dayViewDictionary.Add(HourEditDay.Saturday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDaySaturday));
            dayViewDictionary.Add(HourEditDay.Sunday, parent.FindViewById<AppCompatTextView>(Resource.Id.hourEditDaySunday));
        }

        public AppCompatTextView GetDayTextView(HourEditDay day)
        {
            // A day without an entry gives null rather than throwing.
            return dayViewDictionary.ContainsKey(day) ? dayViewDictionary[day] : null;
        }

        public void SetDayLabel(HourEditDay day, string text)
        {
            // Days without an entry are ignored.
            if (dayViewDictionary.ContainsKey(day))
            {
                dayViewDictionary[day].Text = text;
            }
        }

        public void SetTextColor(Android.Graphics.Color textColor)
        {
            DoForeachView(dayViewDictionary, (tv) => tv.SetTextColor(textColor));
        }

        public void SetTextSizePixels(int size)
        {
            // The size is in raw pixels, which bypasses density and font scaling.
            DoForeachView(dayViewDictionary, (tv) => tv.SetTextSize(Android.Util.ComplexUnitType.Px, size));
        }

        public void SetVisibility(ViewStates visibility)
        {
            // Applies to every label found; a label missing from the layout is skipped.
            DoForeachView(dayViewDictionary, (tv) => tv.Visibility = visibility);
        }

        public override void DoDestruct()
        {
            // No handlers are attached here, so emptying the lookup is all the cleanup this holder
            // needs.
            dayViewDictionary.Clear();
        }
    }
}
