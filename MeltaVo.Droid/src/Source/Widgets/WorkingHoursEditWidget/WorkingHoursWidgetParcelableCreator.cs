/*
 * Saves and restores the working-hours widget's UI state for Android view state saving.
 * WorkingHoursWidgetState extends View.BaseSavedState and flattens its fields into one array of
 * nine strings, written after the parent's state. The creator, exported as the static CREATOR
 * field, rebuilds the state through the Parcel constructor, which reads the array back by fixed
 * position, so WriteToParcel and that constructor must keep the same order. Lists, arrays and
 * per-day flags are encoded as comma-separated text, and the IParcelable constructor sets the
 * defaults for a fresh save.
 */
using Android.OS;
using Android.Runtime;
using Java.Lang;
using Java.Interop;
using Java.Lang.Reflect;
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Source.Widgets.WorkingHoursEditWidget
{
    public class WorkingHoursWidgetState : Android.Views.View.BaseSavedState
    {
        #region Static members

        /// <summary>
        /// Separates the kilometre values in the serialized array; the day lists use a literal
        /// comma, which has the same value.
        /// </summary>
        private const char seperator = ',';

        #endregion

        public WorkingHoursWidgetState(global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Android looks up a public static CREATOR field to recreate saved states, and ExportField
        /// exposes this method's result as that field.
        /// </summary>
        [ExportField("CREATOR")]
        public static WorkingHoursWidgetParcelableCreator InititalizeCreator()
        {
            return new WorkingHoursWidgetParcelableCreator();
        }

        public WorkingHoursWidgetState(IParcelable parcelable) : base(parcelable)
        {
            // The active indexes start at -1 and the kilometre selection at three zeros, which
            // serializes as "0,0,0".
            ActiveDay = -1;
            ActiveDisabledDay = -1;
            SelectedHour = 0;
            SelectedMinute = 0;
            SelectedKilometer = new int[3];
            UseKilometers = false;
            DisabledDays = new List<HourEditDay>();
            SerializedWeekInputState = string.Empty;
            EditMemory = CreateDefaultEditMemory();
        }

        public WorkingHoursWidgetState(Parcel source) : base(source)
        {
            // Calls needs to be made in this order, do not change!
            var array = new string[9];
            // Reads into a pre-sized array, so its length must match the nine strings
            // WriteToParcel wrote; index i here matches position i in that array.
            source.ReadStringArray(array);

            ActiveDay = NumberUtils.ParseInt(array[0]);
            ActiveDisabledDay = NumberUtils.ParseInt(array[1]);
            SelectedHour = NumberUtils.ParseInt(array[2]);
            SelectedMinute = NumberUtils.ParseInt(array[3]);
            SelectedKilometer = LoadSelectedKilometer(array[4]);
            DisabledDays = LoadDisabledDays(array[5]);
            SerializedWeekInputState = array[6];
            EditMemory = LoadEditMemory(array[7]);
            UseKilometers = BooleanUtils.ParseBool(array[8]);
        }

        public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            // The parent's saved state goes first, matching base(source) reading it before the
            // array in the Parcel constructor.
            base.WriteToParcel(dest, flags);

            // UseKilometers is written with bool.ToString, as "True" or "False", while the edit
            // memory uses lowercase words.
            var array = new string[] { 
                IntToString(this.ActiveDay),
                IntToString(this.ActiveDisabledDay),
                IntToString(this.SelectedHour),
                IntToString(this.SelectedMinute),
                GetCurrentKilometerAsString(),
                GetDisabledDaysAsString(),
                SerializedWeekInputState,
                GetEditMemoryAsString(),
                UseKilometers.ToString()
            };
            dest.WriteStringArray(array);
        }

        public override int DescribeContents()
        {
            return 0;
        }

        private string IntToString(int val)
        {
            // Concatenation gives the decimal text, so -1 becomes "-1".
            return string.Empty + val;
        }

        public int ActiveDay { get; set; }
        
        public int ActiveDisabledDay { get; set; }

        public int SelectedHour { get; set; }

        public int SelectedMinute { get; set; }

        public int[] SelectedKilometer { get; set; }

        public bool UseKilometers { get; set; }

        public string SerializedWeekInputState { get; set; }

        public List<HourEditDay> DisabledDays { get; set; }

        public Dictionary<HourEditDay, bool> EditMemory { get; set; }

        private string GetDisabledDaysAsString()
        {
            string buffer = "";
            int count = DisabledDays.Count;
            int index = 0;
            foreach (var day in DisabledDays)
            {
                // A comma follows every day but the last: two disabled days with enum values 1 and
                // 3 give "1,3", and an empty list gives an empty string.
                buffer += string.Format("{0}{1}", (int)day, index + 1 == count ? string.Empty : ",");
                index++;
            }
            return buffer;
        }

        private string GetCurrentKilometerAsString()
        {
            // For example, the values 1, 0 and 5 give "1,0,5".
            string kilometerAsString = string.Join(seperator, SelectedKilometer);
            return kilometerAsString;
        }

        private int[] LoadSelectedKilometer(string serialized)
        {
            // Splits on the separator and parses each part, so the array length equals the number
            // of comma-separated parts written.
            int[] kilometerAsInt = serialized
                .Split(seperator)
                .Select(NumberUtils.ParseInt)
                .ToArray();
            return kilometerAsInt;
        }

        private List<HourEditDay> LoadDisabledDays(string serialized)
        {
            List<HourEditDay> disabledDays = new List<HourEditDay>();
            string[] split = serialized.Split(',');
            // Splitting an empty string yields one empty part, so this check turns "" into an
            // empty list rather than one parsed day.
            if (split.Length > 0 && split[0].Length > 0)
            {
                foreach (string day in split)
                {
                    disabledDays.Add((HourEditDay)NumberUtils.ParseInt(day));
                }
            }

            return disabledDays;
        }

        private Dictionary<HourEditDay, bool> LoadEditMemory(string restored)
        {
            string[] split = restored.Split(',');
            // Anything other than seven parts falls back to all-false defaults instead of reading
            // a partial set.
            if(split.Length != 7)
            {
                // Could not load correctly
                return CreateDefaultEditMemory();
            }
            else
            {
                var editMemory = new Dictionary<HourEditDay, bool>();
                // The positions follow the Monday-to-Sunday order that GetEditMemoryAsString
                // writes.
                editMemory[HourEditDay.Monday] = BooleanUtils.ParseBool(split[0]);
                editMemory[HourEditDay.Tuesday] = BooleanUtils.ParseBool(split[1]);
                editMemory[HourEditDay.Wednesday] = BooleanUtils.ParseBool(split[2]);
                editMemory[HourEditDay.Thursday] = BooleanUtils.ParseBool(split[3]);
                editMemory[HourEditDay.Friday] = BooleanUtils.ParseBool(split[4]);
                editMemory[HourEditDay.Saturday] = BooleanUtils.ParseBool(split[5]);
                editMemory[HourEditDay.Sunday] = BooleanUtils.ParseBool(split[6]);
                return editMemory;
            }
        }

        private string GetEditMemoryAsString()
        {
            string restore = string.Empty;
            // Indexes the dictionary directly, so EditMemory must hold all seven days; the
            // defaults and LoadEditMemory both provide them.
            restore += (EditMemory[HourEditDay.Monday] ? "true" : "false") + ",";
            restore += (EditMemory[HourEditDay.Tuesday] ? "true" : "false") + ",";
            restore += (EditMemory[HourEditDay.Wednesday] ? "true" : "false") + ",";
            restore += (EditMemory[HourEditDay.Thursday] ? "true" : "false") + ",";
            restore += (EditMemory[HourEditDay.Friday] ? "true" : "false") + ",";
            restore += (EditMemory[HourEditDay.Saturday] ? "true" : "false") + ",";
            restore += EditMemory[HourEditDay.Sunday] ? "true" : "false";
            return restore;
        }

        private Dictionary<HourEditDay, bool> CreateDefaultEditMemory()
        {
            var editMemory = new Dictionary<HourEditDay, bool>()
            {
                { HourEditDay.Monday, false },
                { HourEditDay.Tuesday, false },
                { HourEditDay.Wednesday, false },
                { HourEditDay.Thursday, false },
                { HourEditDay.Friday, false },
                { HourEditDay.Saturday, false },
                { HourEditDay.Sunday, false }
            };
            return editMemory;
        }
    }

    public sealed class WorkingHoursWidgetParcelableCreator : Java.Lang.Object, IParcelableCreator
    {
        public WorkingHoursWidgetParcelableCreator(IntPtr p, JniHandleOwnership jniHandleOwnership) : base(p, jniHandleOwnership)
        {
        }

        public WorkingHoursWidgetParcelableCreator() { }
        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            // Delegates to the Parcel constructor, which reads the fields back in the order they
            // were written.
            return new WorkingHoursWidgetState(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Returns an array of nulls of the requested length, which is what Parcelable.Creator
            // expects.
            WorkingHoursWidgetState[] values = new WorkingHoursWidgetState[size];
            return values;
        }
    }
}
