/*
 * Adapter contract for a picker wheel: an item count, a view for each index or for an empty slot,
 * each able to reuse convertView, and data-set observer registration.
 */
using Android.Database;
using Android.Views;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Adapter
{
    public interface IWheelViewAdapter
    {
        int ItemCount { get; }
        View GetItemView(int index, View convertView, ViewGroup parent);
        View GetEmptyItemView(View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
}
