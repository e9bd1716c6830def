using Android.OS;
using Android.Runtime;
using Android.Views;

using Java.Interop;

namespace MeltaVo.Droid.Source.Controls.ProgressDots
{
    /// <summary>
    /// Saved state for the progress dots; the four integers are written as one array and must be
    /// read back in the same order and count.
    /// </summary>
    public class ProgressDotsState : View.BaseSavedState
    {
		#region Fields

		public int DotCount;
		public int DotDiameter;
		public int DotSpacing;
		public int ActiveDot;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="MeltaVo.Droid.Source.Controls.ProgressDots.ProgressDotsState"/> class.
		/// </summary>
		/// <param name="javaReference">Java reference.</param>
		/// <param name="transfer">Transfer.</param>
		public ProgressDotsState(
			System.IntPtr javaReference,
			JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="MeltaVo.Droid.Source.Controls.ProgressDots.ProgressDotsState"/> class.
		/// </summary>
		/// <param name="parcelable">Parcelable.</param>
		public ProgressDotsState (IParcelable parcelable) : base (parcelable)
		{
		}


		/// <summary>
		/// Initializes a new instance of <see cref="ProgressDotsState"/> class.
		/// </summary>
		/// <param name="source">Source.</param>
		public ProgressDotsState (Parcel source) : base (source)
		{
			// Read the int array and assign the state fields
			var parcel = new int[4];
			// The array passed in must have exactly the length that was written, four here. Adding
			// a field means changing both this size and the writer.
			source.ReadIntArray (parcel);
			DotCount = parcel[0];
			DotDiameter = parcel[1];
			DotSpacing = parcel[2];
			ActiveDot = parcel[3];
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes the state to parcel.
		/// </summary>
		/// <param name="dest">Destination.</param>
		/// <param name="flags">Flags.</param>
		public override void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			// The base state must be written first, because the parcel constructor reads the base
			// state before the int array.
			base.WriteToParcel(dest, flags);

			var parcel = new int[]
			{
				DotCount,
				DotDiameter,
				DotSpacing,
				ActiveDot
			};

			dest.WriteIntArray (parcel);
		}

		/// <summary>
		/// Describes the contents.
		/// </summary>
		/// <returns>The contents.</returns>
		public override int DescribeContents ()
		{
			return 0;
		}

		/// <summary>
		/// Initializes the creator.
		/// </summary>
		/// <returns>The initialize creator.</returns>
		[ExportField("CREATOR")]
		public static ProgressDotsParcelableCreator InititalizeCreator()
		{
			return new ProgressDotsParcelableCreator();
		}

		#endregion
    }

	public sealed class ProgressDotsParcelableCreator : Java.Lang.Object, IParcelableCreator
	{
		#region Constructors

		public ProgressDotsParcelableCreator(
			System.IntPtr javaReference,
			JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ProgressDotsParcelableCreator()
		{
		}

		#endregion

		#region Methods

		public Java.Lang.Object CreateFromParcel(Parcel source)
		{
			return new ProgressDotsState(source);
		}

		public Java.Lang.Object[] NewArray(int size)
		{
			Java.Lang.Object[] array = new ProgressDotsState[size];
			return array;
		}

		#endregion
	}
}
