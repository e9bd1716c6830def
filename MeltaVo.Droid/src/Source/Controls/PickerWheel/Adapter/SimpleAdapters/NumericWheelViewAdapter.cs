/*
 * Wheel adapter for a contiguous integer range in which row i shows MinValue + i, optionally
 * formatted. Changing MinValue or MaxValue invalidates the data set, except during construction,
 * when the SetInitial helpers turn notification off.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters
{
	public class NumericWheelViewAdapter : BaseTextualWheelViewAdapter
	{
		public const int DefaultMinValue = 0;
		public const int DefaultMaxValue = 9;

		public NumericWheelViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
			transfer)
		{
		}

		public NumericWheelViewAdapter(Context context) : this(context, DefaultMinValue, DefaultMaxValue)
		{
		}

		public NumericWheelViewAdapter(Context context, int minValue, int maxValue) : this(context, minValue, maxValue,
			null)
		{
		}

		public NumericWheelViewAdapter(Context context, int minValue, int maxValue, string format) : base(context)
		{
			SetInitialMinValue(minValue);
			SetInitialMaxValue(maxValue);

			Format = format;
		}

		/// <summary>
		/// The flag is cleared only around the assignment, so the constructor's first values do not
		/// raise an invalidation.
		/// </summary>
		private void SetInitialMinValue(int value)
		{
			mNotifyMinMaxChanges = false;
			MinValue = value;
			mNotifyMinMaxChanges = true;
		}

		private void SetInitialMaxValue(int value)
		{
			mNotifyMinMaxChanges = false;
			MaxValue = value;

			mNotifyMinMaxChanges = true;
		}

		private int mMinValue;
		private int mMaxValue;

		public int MinValue
		{
			get => mMinValue;
			set
			{
				mMinValue = value;
				if (mNotifyMinMaxChanges)
				{
					NotifyDataSetInvalidatedEvent();
				}
			}
		}

		public int MaxValue
		{
			get => mMaxValue;
			set
			{
				mMaxValue = value;
				if (mNotifyMinMaxChanges)
				{
					NotifyDataSetInvalidatedEvent();
				}
			}
		}

		public string Format { get; private set; }

		private bool mNotifyMinMaxChanges = true;

		/// <summary>
		/// Example: with MinValue 5, MaxValue 12 and Format "00", index 0 gives "05", index 7 gives
		/// "12", and index 8 gives null.
		/// </summary>
		protected override string GetItemText(int index)
		{
			if (index >= 0 && index < ItemCount)
			{
				var value = MinValue + index;
				return Format != null ? value.ToString(Format) : value.ToString();
			}

			return null;
		}

		/// <summary>
		/// The range is inclusive: the defaults 0 and 9 give 10 rows.
		/// </summary>
		public override int ItemCount => MaxValue - MinValue + 1;
	}
}
