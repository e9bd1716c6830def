/*
 * Pairs each item of Items with a selector built for it. The whole list and every child view are
 * rebuilt when Items, ShowDivider or ItemStyle is set, or when an observable Items reports a
 * change. Checked state is derived from SelectedItem with Equals, so setting SelectedItem re-marks
 * every selector and a rebuild keeps the selection. A tap reaches OnSelectorClicked through the
 * selector's ClickCommand; it updates SelectedItem, notifies, and passes the new value to
 * SelectItemCommand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.RadioGroups;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Selectors;

namespace MileFen.Droid.Source.Molecules.RadioGroups
{
    /// <summary>
    /// One selector per item of Items (radio buttons or check marks); tapping one selects its
    /// item (SelectedItem, SelectItemCommand) and unselects the others. A deselectable group
    /// lets a tap on the selected item clear the selection.
    /// </summary>
    public class RadioGroup : Container, IRadioGroup
    {
        /// <summary>
        /// Held in display order; the item half is what SelectedItem is compared against.
        /// </summary>
        private readonly List<(object Item, BaseImageToggleButtonSelector Selector)> _selectors = new();
        private IEnumerable _items;
        private object _selectedItem;
        private bool _showDivider;
        private RadioGroupItemStyle _itemStyle;
        private SelectorTextPosition _selectorTextPosition = SelectorTextPosition.Right;

        public RadioGroup(Context context) : base(context) { }
        protected RadioGroup(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public RadioGroup(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public IMvxAsyncCommand<object> SelectItemCommand { get; set; }
        public bool IsDeselectable { get; set; }

        public IEnumerable Items
        {
            get => _items;
            set
            {
                // Unsubscribing from the old collection stops it from triggering rebuilds of this
                // group after it has been replaced.
                if (_items is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsChanged;
                _items = value;
                if (_items is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsChanged;
                BuildSelectors();
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                foreach (var (item, selector) in _selectors)
                {
                    // The static Equals handles null items. When several items are equal, all of
                    // their selectors are checked.
                    selector.IsChecked = Equals(item, value);
                }
            }
        }

        public bool ShowDivider { get => _showDivider; set { _showDivider = value; BuildSelectors(); } }
        public RadioGroupItemStyle ItemStyle { get => _itemStyle; set { _itemStyle = value; BuildSelectors(); } }

        public SelectorTextPosition SelectorTextPosition
        {
            get => _selectorTextPosition;
            set
            {
                _selectorTextPosition = value;
                // Existing selectors are updated here, and later rebuilds read the field.
                foreach (var (_, selector) in _selectors) selector.SelectorTextPosition = value;
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Spacing = 0;
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildSelectors();

        private void BuildSelectors()
        {
            _selectors.Clear();
            // Dividers are removed too. Each selector is recreated, so any change made directly on
            // an old selector, such as Disabled, is lost.
            RemoveAllViews();
            if (_items == null) return;
            foreach (var item in _items)
            {
                // Dividers go only between items, so three items get two.
                if (_showDivider && _selectors.Count > 0) AddView(new DefaultDivider(Context));
                // Any ItemStyle other than CheckMark produces radio buttons.
                BaseImageToggleButtonSelector selector = _itemStyle == RadioGroupItemStyle.CheckMark ? new CheckMarkSelector(Context) : new RadioButtonSelector(Context);
                // A null item gets a null title; other items show their ToString text.
                selector.TitleTextField.Text = item?.ToString();
                selector.SelectorTextPosition = _selectorTextPosition;
                selector.IsChecked = Equals(item, _selectedItem);
                var selectedItem = item;
                // Each command captures its own item, so a tap reports the item of the selector
                // that was tapped.
                selector.ClickCommand = new MvxAsyncCommand(() => OnSelectorClicked(selectedItem));
                _selectors.Add((item, selector));
                AddView(selector);
            }
        }

        private System.Threading.Tasks.Task OnSelectorClicked(object item)
        {
            // Example: with IsDeselectable on and "A" selected, tapping "A" clears the selection
            // to null; without it, the tap keeps "A".
            var deselect = IsDeselectable && Equals(item, _selectedItem);
            // Going through the property re-marks every selector, which overrides the check flip
            // the tapped selector already made by itself.
            SelectedItem = deselect ? null : item;
            NotifyPropertyChanged(nameof(SelectedItem));
            // With no SelectItemCommand, a completed task is returned.
            return SelectItemCommand?.ExecuteAsync(SelectedItem) ?? System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
