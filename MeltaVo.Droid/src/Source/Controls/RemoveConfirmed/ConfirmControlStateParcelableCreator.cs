using Android.OS;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Source.Controls.RemoveConfirmed
{
	/// <summary>
	/// Confirm control state parcelable creator.
	/// </summary>
	public sealed class ConfirmControlStateParcelableCreator : Object, IParcelableCreator
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MeltaVo.Droid.Source.Controls.RemoveConfirmed.ConfirmControlStateParcelableCreator"/> class.
		/// </summary>
		/// <param name="javaReference">Java reference.</param>
		/// <param name="transfer">Transfer.</param>
		public ConfirmControlStateParcelableCreator(
			System.IntPtr javaReference,
			JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MeltaVo.Droid.Source.Controls.RemoveConfirmed.ConfirmControlStateParcelableCreator"/> class.
		/// </summary>
		public ConfirmControlStateParcelableCreator()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates <see cref="Java.Lang.Object"/> instance from parcel.
		/// </summary>
		/// <returns>The from parcel.</returns>
		/// <param name="source">Source.</param>
		public Object CreateFromParcel(Parcel source)
		{
			// Android calls this with a parcel whose read position is just past the base saved
			// state, so the constructor has to read fields in the same order they were written.
			return new RemoveConfirmControlInstanceState(source);
		}

		/// <summary>
		/// Create new Java Array.
		/// </summary>
		/// <returns>Java <see cref="Java.Lang.Object"/> array.</returns>
		/// <param name="size">Size.</param>
		public Object[] NewArray(int size)
		{
            // The array's element type must be the state class so that Android can fill it with
            // restored instances; an array of plain objects would still compile but would hold the
            // wrong type.
            Object[] array = new RemoveConfirmControlInstanceState[size];
			return array;
		}

		#endregion
	}
}
