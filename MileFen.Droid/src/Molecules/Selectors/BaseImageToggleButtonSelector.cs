/*
 * A clickable row lays out a weighted title beside a small image toggle. The toggle is made
 * non-clickable so taps land on the row's Click handler. Subclasses supply the checked and
 * unchecked image resources, then set colors and text position in their own ConstructComponent
 * after this one. The color and Disabled setters push their values into the toggle, and
 * SelectorTextPosition moves the title among the children.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Selectors;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;

namespace MileFen.Droid.Source.Molecules.Selectors
{
    /// <summary>
    /// A title with an image toggle (checkbox, radio button, check mark, switch) beside it; a tap
    /// anywhere on the row flips the toggle and runs ClickCommand.
    /// </summary>
    public abstract class BaseImageToggleButtonSelector : Container, IImageToggleButtonSelector, ISelectorWithText
    {
        private ImageToggleButtonSmall _imageToggleButton;
        private BodyMTextField _titleTextField;
        private SelectorTextPosition _selectorTextPosition;
        private bool _disabled;
        private Color _colorChecked;
        private Color _colorUnChecked;
        private Color _colorDisabled;

        protected BaseImageToggleButtonSelector(Context context) : base(context) { }
        protected BaseImageToggleButtonSelector(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseImageToggleButtonSelector(Context context, IAttributeSet attributes) : base(context, attributes) { }

        /// <summary>
        /// Read once, when the toggle is created in ConstructComponent, so a later change in what
        /// these return is not picked up.
        /// </summary>
        protected abstract string ImageResourceChecked { get; }
        protected abstract string ImageResourceUnchecked { get; }

        public IImageToggleButton ImageToggleButton => _imageToggleButton;
        public ITextField TitleTextField => _titleTextField;
        /// <summary>The title's text, so a layout can bind it ("Text").</summary>
        public string Text { get => _titleTextField.Text; set => _titleTextField.Text = value; }
        public IMvxAsyncCommand ClickCommand { get; set; }

        /// <summary>
        /// The checked state lives only in the toggle, so this reads and writes it directly.
        /// </summary>
        public bool IsChecked { get => _imageToggleButton.IsChecked; set => _imageToggleButton.IsChecked = value; }

        public SelectorTextPosition SelectorTextPosition
        {
            get => _selectorTextPosition;
            set
            {
                _selectorTextPosition = value;
                // A set before the title exists only stores the value.
                if (_titleTextField == null) return;
                RemoveView(_titleTextField);
                // Left inserts the title before the toggle. Right and Bottom append it after the
                // toggle; ChildCount is 1 once the title is removed, so index 1 is the end.
                AddView(_titleTextField, value == SelectorTextPosition.Left ? 0 : ChildCount);
                // Bottom stacks the title under the toggle; the other positions keep a row.
                ViewOrientation = value == SelectorTextPosition.Bottom ? ViewOrientation.Vertical : ViewOrientation.Horizontal;
            }
        }

        public bool Disabled
        {
            get => _disabled;
            set
            {
                _disabled = value;
                _imageToggleButton.IsDisabled = value;
                // The row is disabled as well, and the Click handler also checks _disabled.
                Enabled = !value;
            }
        }

        /// <summary>
        /// The colors are kept in fields so the getters return them without reading back from the
        /// toggle.
        /// </summary>
        public Color ColorChecked { get => _colorChecked; set { _colorChecked = value; _imageToggleButton.ImageTintIdleChecked = value; } }
        public Color ColorUnChecked { get => _colorUnChecked; set { _colorUnChecked = value; _imageToggleButton.ImageTintIdleUnchecked = value; } }
        public Color ColorDisabled { get => _colorDisabled; set { _colorDisabled = value; _imageToggleButton.ImageTintDisabled = value; } }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);
            Padding = 0;
            Clickable = true;
            // The toggle does not take taps, so the row flips it in OnSelectorClicked.
            _imageToggleButton = new ImageToggleButtonSmall(Context)
            {
                ImageResourceCheckedIdle = ImageResourceChecked,
                ImageResourceUncheckedIdle = ImageResourceUnchecked,
                Clickable = false
            };
            // Width 0 with weight 1 lets the title fill the remaining width, pushing the toggle to
            // the row's edge.
            _titleTextField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            // Adding the title before the toggle gives the Right order; SelectorTextPosition
            // re-adds the title to change it.
            AddView(_titleTextField);
            AddView(_imageToggleButton);
            Click += OnSelectorClicked;
        }

        private void OnSelectorClicked(object sender, EventArgs e)
        {
            if (_disabled) return;
            // The toggle is flipped here because it cannot receive taps itself.
            _imageToggleButton.IsChecked = !_imageToggleButton.IsChecked;
            NotifyPropertyChanged(nameof(IsChecked));
            // The command is started without being awaited, after the flip and notification.
            ClickCommand?.ExecuteAsync();
        }
    }
}
