/*
 * Holds one selectable lookup row: a wrapper, a label and a checkbox. A tap on the wrapper passes
 * the bound Item to the adapter's callback and then flips the checkbox locally, without waiting
 * for the adapter to rebind.
 */
using System;
using Android.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Droid.Source.Views.Network.Adapters.NetworkLookupDataSelection {
	[Activity(Label = "NetworkLookupDataSelectionViewHolder")]
	public class NetworkLookupDataSelectionViewHolder : RecyclerView.ViewHolder {
		public NetworkLookupDataSelectionViewHolder(Android.Views.View view, Action<NetworkLookupData> itemClicked) : base(view) {
			Wrapper = view.FindViewById<Android.Widget.LinearLayout>(Resource.Id.wrapper);
			JobName = view.FindViewById<AppCompatTextView>(Resource.Id.jobName);
			Checkbox = view.FindViewById<AppCompatCheckBox>(Resource.Id.checkbox);

			_itemClickAction = itemClicked;

			Wrapper.Click += OnWrapperClicked;
		}

		/// <summary>
		/// Set by the adapter on each bind; the click callback sends whatever entry is here at tap
		/// time.
		/// </summary>
		public NetworkLookupData Item { get; set; }
		public Android.Widget.LinearLayout Wrapper { get; private set; }
		public AppCompatTextView JobName { get; private set; }
		public AppCompatCheckBox Checkbox { get; set; }

		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Detaches the click handler registered in the constructor so the wrapper stops
				// calling into this holder.
				Wrapper.Click -= OnWrapperClicked;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// wrapper is clicked: triggers the _itemClickAction with this item and toggles the checkbox
		/// </summary>
		private void OnWrapperClicked(object sender, EventArgs e) {
			_itemClickAction.Invoke(Item);
			Checkbox.Checked = !Checkbox.Checked;
		}

		private readonly Action<NetworkLookupData> _itemClickAction;

	}
}
