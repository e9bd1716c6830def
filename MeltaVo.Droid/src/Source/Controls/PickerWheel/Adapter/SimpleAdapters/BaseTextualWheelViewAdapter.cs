/*
 * Serves text items to a picker wheel: subclasses give the count and the text for each index, and
 * GetItemView reuses the passed view or makes one, then writes the text into its text field. New
 * views are either a centred TextView built in code or an inflated layout, and the text field is
 * the root itself unless a child text id was given. Observers are kept in a list without
 * duplicates and are notified from a copy, so one may unregister during a notification.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters
{
    /// <summary>
    /// Wheel adapter whose items are texts: a plain text view per item, or the given item layout
    /// with the text put into its text view (the root itself when no text view id is given).
    /// </summary>
    public abstract class BaseTextualWheelViewAdapter : Java.Lang.Object, IWheelViewAdapter
    {
        /// <summary>
        /// Kept in registration order; notifications loop over a copy, so callbacks may change this
        /// list.
        /// </summary>
        private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();
        private readonly int _itemResource;
        private readonly int _itemTextResource;

        protected BaseTextualWheelViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The default item resource selects the TextView built in code in CreateView.
        /// </summary>
        protected BaseTextualWheelViewAdapter(Context context) : this(context, SimpleAdapterDefaults.TextViewItemResource)
        {
        }

        /// <summary>
        /// With no specific text id, GetTextView uses the root view as the text field.
        /// </summary>
        protected BaseTextualWheelViewAdapter(Context context, int itemResource) : this(context, itemResource, SimpleAdapterDefaults.NoSpecificTextviewResource)
        {
        }

        protected BaseTextualWheelViewAdapter(Context context, int itemResource, int itemTextResource)
        {
            Context = context;
            _itemResource = itemResource;
            _itemTextResource = itemTextResource;
        }

        protected Context Context { get; }

        public abstract int ItemCount { get; }

        protected abstract string GetItemText(int index);

        public View GetItemView(int index, View convertView, ViewGroup parent)
        {
            // An index out of range, such as 5 when ItemCount is 5, returns null rather than a
            // blank item.
            if (index < 0 || index >= ItemCount)
            {
                return null;
            }
            // A passed view is reused as it is; if its layout has no matching text field, the text
            // stays as it was.
            var view = convertView ?? CreateView(_itemResource, parent);
            var textView = GetTextView(view, _itemTextResource);
            if (textView != null)
            {
                // A null text is shown as empty.
                textView.Text = GetItemText(index) ?? string.Empty;
            }
            return view;
        }

        public View GetEmptyItemView(View convertView, ViewGroup parent)
        {
            // Built like an item but with the text cleared, so a reused view shows no old label.
            var view = convertView ?? CreateView(_itemResource, parent);
            var textView = GetTextView(view, _itemTextResource);
            if (textView != null)
            {
                textView.Text = string.Empty;
            }
            return view;
        }

        public void RegisterDataSetObserver(DataSetObserver observer)
        {
            // A second registration of the same observer is ignored, so each change notifies it
            // once.
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        public void UnregisterDataSetObserver(DataSetObserver observer)
        {
            _observers.Remove(observer);
        }

        protected void NotifyDataSetChangedEvent()
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnChanged();
            }
        }

        protected void NotifyDataSetInvalidatedEvent()
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnInvalidated();
            }
        }

        private View CreateView(int resource, ViewGroup parent)
        {
            // The default value is tested before the 0 test, so it must differ from every real
            // layout id; the text size is in sp.
            if (resource == SimpleAdapterDefaults.TextViewItemResource)
            {
                var textView = new TextView(Context) { Gravity = GravityFlags.Center };
                textView.SetTextSize(ComplexUnitType.Sp, SimpleAdapterDefaults.TextSize);
                return textView;
            }
            // 0 gives no view, and GetItemView then returns null even for a valid index; inflating
            // with attachToRoot false applies the parent's layout params without adding the view
            // to it.
            return resource == 0 ? null : LayoutInflater.From(Context).Inflate(resource, parent, false);
        }

        private static TextView GetTextView(View view, int textResource)
        {
            if (view == null)
            {
                return null;
            }
            if (textResource == SimpleAdapterDefaults.NoSpecificTextviewResource)
            {
                // A root that is not a TextView gives null, and then no text is written.
                return view as TextView;
            }
            // Looks up the id in the view's own tree; a missing id gives null.
            return view.FindViewById<TextView>(textResource);
        }
    }
}
