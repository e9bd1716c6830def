/*
 * Shared constants for simple wheel adapters: -1 marks the item text-view resource, 0 means no
 * specific text view, and the text size is 24.
 */
using Android.Graphics;
using AndroidX.CardView.Widget;
using MvvmCross.DroidX.RecyclerView;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters
{
    public static class SimpleAdapterDefaults
    {
        public const int TextViewItemResource = -1;
        public const int NoSpecificTextviewResource = 0;
        public const int TextSize = 24;
    }
}
