/*
 * Feeds a RecyclerView with one header row followed by one row per lookup entry, ticking each
 * entry's checkbox from a separate selected list. Replacing either list through its property calls
 * NotifyDataSetChanged, so every visible row is rebound against the new data. Row taps travel from
 * the item view holder's callback into OnItemSelected, which hands the entry to the command given
 * at construction; the adapter does not change SelectedData itself.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.Model.Network;

namespace MeltaVo.Droid.Source.Views.Network.Adapters.NetworkLookupDataSelection {
	[Activity(Label = "NetworkLookupDataSelectionRecyclerAdapter")]
	public class NetworkLookupDataSelectionAdapter : RecyclerView.Adapter {
		private Android.Views.LayoutInflater _layoutInflater;
		private Context _context;
		private IMvxCommand _onItemClickedCommand;
		private List<NetworkLookupData> _lookupData;
		private List<NetworkLookupData> _selectedData;

		private string _headerTitle;
		private string _headerDescription;

		private bool _isChecked;

		public NetworkLookupDataSelectionAdapter(Context context, IMvxCommand onItemClickCommand, string headerTitle, string headerDescription) {
			_layoutInflater = Android.Views.LayoutInflater.From(context);
			_onItemClickedCommand = onItemClickCommand;
			_lookupData = LookUpData;
			_headerTitle = headerTitle;
			_headerDescription = headerDescription;
			_context = context;
		}

		public List<NetworkLookupData> LookUpData {
			get {
				return _lookupData;
			}
			set {
				_lookupData = value;
				NotifyDataSetChanged();
			}
		}

		public List<NetworkLookupData> SelectedData {
			get {
				return _selectedData;
			}
			set {
				_selectedData = value;
				NotifyDataSetChanged();
			}
		}

		/// <summary>
		/// The header is always counted, so a null list still yields one row; for three entries the
		/// count is 4.
		/// </summary>
		public override int ItemCount {
			get {
				return LookUpData != null ? LookUpData.Count + 1 : 1;
			}
		}

		/// <summary>
		/// Type 0 is the header at position 0 and type 1 is every other position;
		/// OnCreateViewHolder and OnBindViewHolder switch on these same two values, and
		/// OnCreateViewHolder returns null for any other.
		/// </summary>
		public override int GetItemViewType(int position) {
			if (position == 0) {
				// as 0 is the header
				return 0;
			}

			return 1; // Item
		}


		public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType) {
			switch (viewType) {
				case 0: // Header
					var view1 = _layoutInflater.Inflate(Resource.Layout.view_network_lookup_item_selection_header, parent, false);
					return new NetworkLookupDataSelectionHeaderViewHolder(view1);

				case 1: // Item
					var view2 = _layoutInflater.Inflate(Resource.Layout.view_network_lookup_data_selection_item, parent, false);
					return new NetworkLookupDataSelectionViewHolder(view2, OnItemSelected);
			}
			return null;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
			var viewType = GetItemViewType(position);
			switch (viewType) {
				case 0: // header
					if (holder is NetworkLookupDataSelectionHeaderViewHolder header) {
						header.Title.Text = _headerTitle;
						header.Description.Text = _headerDescription;
					}
					break;
				case 1: // item
					// Positions are shifted by one for the header: position 2 reads LookUpData[1].
					// The checkbox is recomputed from SelectedData on every bind, so a recycled
					// holder never keeps an earlier row's tick.
					var item = LookUpData[position - 1];
					if (item != null && holder is NetworkLookupDataSelectionViewHolder recyclerHolder) {
						recyclerHolder.Item = item;
						recyclerHolder.JobName.Text = item.Description;
						recyclerHolder.Checkbox.Checked = NetworkLookupData.IsItemSelected(item, SelectedData);
					}
					break;
			}
		}

		/// <summary>
		/// item is clicked
		/// Events:
		/// - OnItemSelected: call the OnItemClickCommand of the view model
		/// </summary>
		/// <param name="item"></param>
		private void OnItemSelected(NetworkLookupData item) {
			// A null entry is dropped instead of reaching the command.
			if (item != null) {
				_onItemClickedCommand.Execute(item);
			}
		}
	}
}
