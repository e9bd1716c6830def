/*
 * Holds the title and description text views of the selection list's header row; the adapter
 * writes both texts on bind and the holder keeps no other state.
 */
using Android.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Views.Network.Adapters.NetworkLookupDataSelection {
	[Activity(Label = "NetworkLookupDataSelectionViewHolder")]
	public class NetworkLookupDataSelectionHeaderViewHolder : RecyclerView.ViewHolder {
		public NetworkLookupDataSelectionHeaderViewHolder(Android.Views.View view) : base(view) {
			Title = view.FindViewById<AppCompatTextView>(Resource.Id.selectionHeaderTitle);
			Description = view.FindViewById<AppCompatTextView>(Resource.Id.selectionHeaderDescription);
		}

		public AppCompatTextView Title { get; set; }
		public AppCompatTextView Description { get; set; }

		/// <summary>
		/// Only forwards to the base class; this holder attaches no handlers to detach.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
		}
	}
}
