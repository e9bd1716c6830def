/*
 * Wheel adapter that shows a list as text, one row per element, using each item's ToString. The
 * list is kept by reference. Replacing it through Items invalidates the wheel's data, while the
 * constructors assign it without any notification.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Runtime;
using Android.Views;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters
{
	public class ListWheelAdapter<T> : BaseTextualWheelViewAdapter
	{
		public ListWheelAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ListWheelAdapter(Context context) : this(context, new List<T>())
		{
		}

		/// <summary>
		/// The caller's list itself is stored, so later edits to it change what the wheel shows
		/// without raising any notification.
		/// </summary>
		public ListWheelAdapter(Context context, List<T> items) : base(context)
		{
			mItems = items;
		}

		public ListWheelAdapter(Context context, int itemLayoutResource) : this(context, new List<T>(), itemLayoutResource)
		{
		}

		public ListWheelAdapter(Context context, List<T> items, int itemLayoutResource) : base(context, itemLayoutResource)
		{
			mItems = items;
		}

		public ListWheelAdapter(Context context, int itemLayoutResource, int textViewId) : this(context, new List<T>(), itemLayoutResource, textViewId)
		{
		}

		public ListWheelAdapter(Context context, List<T> items, int itemLayoutResource, int textViewId) : base(context, itemLayoutResource, textViewId)
		{
			mItems = items;
		}

		private List<T> mItems;

		public List<T> Items
		{
			get => mItems;
			set
			{
				mItems = value;

				NotifyDataSetInvalidatedEvent();
			}
		}

		/// <summary>
		/// An out-of-range index or a null list gives an empty string. For items {"A","B"}, index 1
		/// gives "B" and index 2 gives "".
		/// </summary>
		protected override string GetItemText(int index)
		{
			if (Items != null)
			{
				if (index >= 0 && index < Items.Count)
				{
					return Items[index].ToString();
				}
			}

			return string.Empty;
		}

		public override int ItemCount => Items != null ? Items.Count : 0;
	}
}
