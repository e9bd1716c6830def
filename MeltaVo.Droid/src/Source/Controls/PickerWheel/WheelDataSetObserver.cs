using Android.Database;
using Android.Runtime;
using Java.Interop;
using System;

namespace MeltaVo.Droid.Source.Controls.PickerWheel
{
	/// <summary>
	/// Basic DataSetObserver class. 
	/// </summary>
	public class WheelDataSetObserver : DataSetObserver
	{
		#region Fields

		/// <summary>
		/// Either action may be null, in which case that notification is ignored.
		/// </summary>
		Action mActionOnChange;
		Action mActionOnInvalidate;

		#endregion

		#region Constructors

		public WheelDataSetObserver(
			IntPtr javaReference,
			JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WheelDataSetObserver"/> class.
		/// </summary>
		public WheelDataSetObserver (Action onChange, Action onInvalidated)
		{
			mActionOnChange = onChange;
			mActionOnInvalidate = onInvalidated;
		}

		#endregion

		#region Methods

		/// <summary>
		/// The default onChanged implementation performs a given action. 
		/// </summary>
		public override void OnChanged ()
		{
			PerformChangeAction ();
		}

		/// <summary>
		/// The default onInvalidated implementation performs a given action. 
		/// </summary>
		public override void OnInvalidated ()
		{
			PerformInvalidateAction ();
		}

		void PerformChangeAction ()
		{
			if (mActionOnChange != null)
			{
				mActionOnChange ();
			}
		}

		void PerformInvalidateAction ()
		{
			if (mActionOnInvalidate != null)
			{
				mActionOnInvalidate ();
			}
		}

		#endregion
	}
}
