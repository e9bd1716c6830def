/*
 * Builds a bordered row that holds a hint, the selected value's text and a chevron/close button,
 * with a hidden list of item text fields below it. Tapping the row opens or closes the list.
 * Setting Items rebuilds that list, and each entry calls SelectItem, which sets SelectedItem,
 * notifies, hides the list and runs SelectItemCommand. The button opens or closes the list while
 * nothing is selected and clears the selection otherwise. ConstructComponent must have created the
 * child views before HintText, IsExpanded, Items or SelectedItem are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.DropDowns;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.DropDowns
{
    /// <summary>
    /// A field that opens a list of its Items when tapped; tapping an item selects it
    /// (SelectItemCommand) and closes the list; the button clears a selection
    /// (ClearSelectedItemCommand).
    /// </summary>
    public class DropDown : Container, IDropDown
    {
        private BodyMTextField _hintTextField;
        private BodyMTextField _textField;
        private ImageButton _imageButton;
        private Container _itemsContainer;
        private IEnumerable _items;
        private object _selectedItem;

        public DropDown(Context context) : base(context) { }
        protected DropDown(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public DropDown(Context context, IAttributeSet attributes) : base(context, attributes) { }

        public ITextField HintTextField => _hintTextField;
        /// <summary>
        /// Stores nothing itself. It reads and writes the hint field's text directly.
        /// </summary>
        public string HintText { get => _hintTextField.Text; set => _hintTextField.Text = value; }
        public ITextField TextField => _textField;
        public IImageButton ImageButton => _imageButton;
        public IMvxAsyncCommand<object> SelectItemCommand { get; set; }
        public IMvxAsyncCommand ClearSelectedItemCommand { get; set; }
        public Action FocusRequested { get; set; }
        /// <summary>
        /// Derived from whether the items list is hidden, not from a separate flag.
        /// </summary>
        public bool IsExpanded => !_itemsContainer.IsHidden;

        public IEnumerable Items
        {
            get => _items;
            set
            {
                _items = value;
                // Old entries are removed before the null check, so setting null leaves an empty
                // list.
                _itemsContainer.RemoveAllViews();
                if (value == null) return;
                foreach (var item in value)
                {
                    // Each entry shows the item's ToString(). A null item gives an entry with null
                    // text that is still clickable and selects null.
                    var itemTextField = new BodyMTextField(Context) { Text = item?.ToString(), Clickable = true };
                    var selected = item;
                    // Each entry's handler captures its own item, so a tap selects that item.
                    itemTextField.Click += (s, e) => SelectItem(selected);
                    _itemsContainer.AddView(itemTextField);
                }
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // The setter only updates what is shown. It neither notifies nor runs a command,
                // so only the tap handlers below report user changes.
                _selectedItem = value;
                _textField.Text = value?.ToString();
                _textField.IsHidden = value == null;
                // The icon shows what the button will do next: the chevron opens the list and the
                // close icon clears the selection.
                _imageButton.ImageResource = value == null ? "basic_chevron_down" : "basic_close";
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Padding = 0;
            Spacing = 5;
            var row = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 10, Spacing = 10, Clickable = true, BorderWidth = 1, BorderColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UIGrey20, CornerRadius = 4 };
            row.SetGravity(GravityFlags.CenterVertical);
            // Zero width with weight 1 lets the texts take all remaining row width, so the button
            // keeps its own size at the end.
            var texts = new Container(Context) { Padding = 0, Spacing = 0, LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _hintTextField = new BodyMTextField(Context) { TextTintColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.UISecondaryTint60 };
            _textField = new BodyMTextField(Context) { IsHidden = true };
            texts.AddView(_hintTextField);
            texts.AddView(_textField);
            _imageButton = new ImageButton(Context) { ImageResource = "basic_chevron_down" };
            row.AddView(texts);
            row.AddView(_imageButton);
            row.Click += (s, e) => ToggleExpanded();
            _imageButton.Click += OnImageButtonClicked;
            _itemsContainer = new Container(Context) { Padding = 10, Spacing = 10, IsHidden = true };
            AddView(row);
            AddView(_itemsContainer);
        }

        private void ToggleExpanded()
        {
            // FocusRequested is invoked only when opening, before the list is shown.
            if (!IsExpanded) FocusRequested?.Invoke();
            // IsExpanded is read before the assignment, so the list flips state: when open it gets
            // hidden, and when closed it gets shown.
            _itemsContainer.IsHidden = IsExpanded;
        }

        private void OnImageButtonClicked(object sender, EventArgs e)
        {
            // With no selection the button behaves like a tap on the row.
            if (_selectedItem == null)
            {
                ToggleExpanded();
                return;
            }
            SelectedItem = null;
            // The setter does not notify, so bindings learn of the cleared value here.
            NotifyPropertyChanged(nameof(SelectedItem));
            ClearSelectedItemCommand?.ExecuteAsync();
        }

        private void SelectItem(object item)
        {
            SelectedItem = item;
            NotifyPropertyChanged(nameof(SelectedItem));
            // The list closes after a pick, and the command runs last without being awaited.
            _itemsContainer.IsHidden = true;
            SelectItemCommand?.ExecuteAsync(item);
        }
    }
}
