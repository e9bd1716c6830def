/*
 * Binds the row of seven day buttons in the working-hours editor. Each day has a clickable value
 * button, a text view and a disabled overlay, all looked up by resource id once in the constructor
 * and kept in per-day dictionaries. Clicks on either kind of button are routed to the callbacks
 * passed in, reporting which day was touched. The setters for text, colour, size, backgrounds and
 * enabled state work through these dictionaries and silently do nothing for a day that has no
 * entry. DoDestruct unhooks the click handlers before the dictionaries are emptied.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Layouts;
using MeltaVo.Droid.Source.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget.ViewHolders
{
    public class DayLineViewHolder : LineViewHolder
    {
        /// <summary>
        /// These callbacks come from the owner; either may be null, since both are called with
        /// ?.Invoke.
        /// </summary>
        private Action<HourEditDay> dayClickAction;
        private Action<HourEditDay> disabledInfoClickAction;

        /// <summary>
        /// These are per-day lookups filled by ResolveViews; an entry's value is null when the
        /// layout lacks that id, and DoForeachView skips such entries.
        /// </summary>
        private Dictionary<HourEditDay, AppCompatTextView> dayValueViewDictionary;
        private Dictionary<HourEditDay, LinearLayout> dayButtonViewDictionary;
        private Dictionary<HourEditDay, LinearLayout> dayDisabledButtonViewDictionary;

        public DayLineViewHolder(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Hands the llHourEditLine layout found in parent to the base as LineLayout, then resolves
        /// the day views inside it and hooks up clicks; the dictionaries must exist before
        /// ResolveViews fills them.
        /// </summary>
        public DayLineViewHolder(View parent, Action<HourEditDay> onDayClick, Action<HourEditDay> disabledInfoClick) : base(parent.FindViewById<RestrictableLinearLayout>(Resource.Id.llHourEditLine))
        {
            dayValueViewDictionary = new Dictionary<HourEditDay, AppCompatTextView>();
            dayButtonViewDictionary = new Dictionary<HourEditDay, LinearLayout>();
            dayDisabledButtonViewDictionary = new Dictionary<HourEditDay, LinearLayout>();
            dayClickAction = onDayClick;
            disabledInfoClickAction = disabledInfoClick;
            ResolveViews(LineLayout);
            AddClickHandlers();
        }

        private void ResolveViews(View parent)
        {
            // Without a line layout the dictionaries stay empty, so the getters return null and
            // the setters do nothing.
            if (parent is null) return;

            dayButtonViewDictionary.Add(HourEditDay.Monday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonMonday));
            dayButtonViewDictionary.Add(HourEditDay.Tuesday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonTuesday));
            dayButtonViewDictionary.Add(HourEditDay.Wednesday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonWednesday));
            dayButtonViewDictionary.Add(HourEditDay.Thursday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonThursday));
            dayButtonViewDictionary.Add(HourEditDay.Friday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonFriday));
            dayButtonViewDictionary.Add(HourEditDay.Saturday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonSaturday));
            dayButtonViewDictionary.Add(HourEditDay.Sunday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonSunday));

            dayValueViewDictionary.Add(HourEditDay.Monday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueMonday));
            dayValueViewDictionary.Add(HourEditDay.Tuesday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueTuesday));
            dayValueViewDictionary.Add(HourEditDay.Wednesday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueWednesday));
            dayValueViewDictionary.Add(HourEditDay.Thursday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueThursday));
            dayValueViewDictionary.Add(HourEditDay.Friday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueFriday));
            dayValueViewDictionary.Add(HourEditDay.Saturday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueSaturday));
            dayValueViewDictionary.Add(HourEditDay.Sunday, parent.FindViewById<AppCompatTextView>(Resource.Id.tvHourEditDayValueSunday));

            // The disabled overlays get their own click path through DisabledInfoClicked.
            dayDisabledButtonViewDictionary.Add(HourEditDay.Monday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonMondayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Tuesday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonTuesdayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Wednesday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonWednesdayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Thursday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonThursdayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Friday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonFridayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Saturday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonSaturdayDisabled));
            dayDisabledButtonViewDictionary.Add(HourEditDay.Sunday, parent.FindViewById<LinearLayout>(Resource.Id.hourEditValueButtonSundayDisabled));
        }

        /// <summary>
        /// Returns null for a day without an entry.
        /// </summary>
        public AppCompatTextView GetDayTextView(HourEditDay day)
        {
            return dayValueViewDictionary.ContainsKey(day) ? dayValueViewDictionary[day] : null;
        }

        public LinearLayout GetDayButton(HourEditDay day)
        {
            return dayButtonViewDictionary.ContainsKey(day) ? dayButtonViewDictionary[day] : null;
        }

        public void SetTextColor(Android.Graphics.Color color)
        {
            DoForeachView(dayValueViewDictionary, (tv) => tv.SetTextColor(color));
        }

        public void SetTextSizePixels(int size)
        {
            // The size is in raw pixels, not scaled units, so it isn't adjusted for the user's
            // font scale.
            DoForeachView(dayValueViewDictionary, (tv) => tv.SetTextSize(Android.Util.ComplexUnitType.Px, size));
        }

        public void SetBackgrounds(Drawable background)
        {
            // A null background leaves the existing backgrounds untouched.
            if(background != null)
            {
                DoForeachView(dayButtonViewDictionary, (btn) => SetBackground(btn, background));
            }
        }
        
        public void SetBackground(HourEditDay day, Drawable background)
        {
            if(background != null && dayButtonViewDictionary.ContainsKey(day))
            {
                SetBackground(dayButtonViewDictionary[day], background);
            }
        }

        public void SetDayText(HourEditDay day, string text)
        {
            if (dayValueViewDictionary.ContainsKey(day))
            {
                dayValueViewDictionary[day].Text = text;
            }
        }

        public void SetDayEnabled(HourEditDay day, bool enabled)
        {
            // Enabling hides the overlay and makes the button clickable, and disabling does the
            // reverse, so only one of the pair is clickable at a time. Invisible keeps the
            // overlay's space in the layout.
            if (dayDisabledButtonViewDictionary.ContainsKey(day))
            {
                dayDisabledButtonViewDictionary[day].Enabled = !enabled;
                dayDisabledButtonViewDictionary[day].Clickable = !enabled;
                dayDisabledButtonViewDictionary[day].Visibility = enabled ? ViewStates.Invisible : ViewStates.Visible;
            }
            if (dayButtonViewDictionary.ContainsKey(day))
            {
                dayButtonViewDictionary[day].Enabled = enabled;
                dayButtonViewDictionary[day].Clickable = enabled;
            }
        }

        public void SetDisabledDayActive(HourEditDay day, bool active)
        {
            // Shows or removes the overlay's first child; Gone also frees its layout space, unlike
            // the Invisible used in SetDayEnabled.
            if (dayDisabledButtonViewDictionary.ContainsKey(day))
            {
                (dayDisabledButtonViewDictionary[day] as ViewGroup).GetChildAt(0).Visibility = active ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void AddClickHandlers()
        {
            // Each kind of button shares one handler, which works out the day from the sender.
            DoForeachView(dayButtonViewDictionary, btn => btn.Click += DayClicked);
            DoForeachView(dayDisabledButtonViewDictionary, btn => btn.Click += DisabledInfoClicked);
        }

        private void DayClicked(object sender, EventArgs e)
        {
            // Finds the day by comparing the sender's view Id with each stored button's Id, so
            // each button needs a distinct id in the layout.
            HourEditDay day = dayButtonViewDictionary.FirstOrDefault(x => x.Value.Id == (sender as View).Id).Key;
            dayClickAction?.Invoke(day);
        }

        private void DisabledInfoClicked(object sender, EventArgs e)
        {
            // Uses the same lookup as DayClicked, over the disabled overlays.
            HourEditDay day = dayDisabledButtonViewDictionary.FirstOrDefault(x => x.Value.Id == (sender as View).Id).Key;
            disabledInfoClickAction?.Invoke(day);
        }

        private void SetBackground(LinearLayout layout, Drawable drawable)
        {
            try
            {
                // Each button gets its own mutated copy of the drawable, so state changes on one
                // button don't carry over to others that share the source drawable.
                var clonedDrawable = DeepClone(drawable);
                layout.SetBackground(clonedDrawable);
            }
            catch(ObjectDisposedException e)
            {
                // A disposed object is logged and skipped instead of crashing the setter.
                LogTrace.TaggedTrace(nameof(DayLineViewHolder), "Object disposed exception when setting the background.", e);
            }
        }

        private Drawable DeepClone(Drawable drawable)
        {
            // NewDrawable builds a fresh instance from the shared constant state, and Mutate
            // detaches it, so changes to the copy leave the original's state alone.
            return drawable.GetConstantState().NewDrawable().Mutate();
        }

        public override void DoDestruct()
        {
            // The handlers are removed before the dictionaries are cleared, because clearing drops
            // the only references used to reach the buttons.
            DoForeachView(dayButtonViewDictionary, btn => btn.Click -= DayClicked);
            DoForeachView(dayDisabledButtonViewDictionary, btn => btn.Click -= DisabledInfoClicked);
            dayButtonViewDictionary.Clear();
            dayValueViewDictionary.Clear();
        }
    }
}
