/*
 * Puts a large image toggle button next to the primary button in the inherited button row, and
 * keeps a mirrored IsChecked flag. IsChecked can be changed from two sides. Code or a binding sets
 * it and pushes it into the toggle, or a tap on the toggle runs OnToggle, which copies the
 * toggle's state back. An equality check stops the two paths from repeating work or raising
 * duplicate notifications. The six image-resource properties forward to the toggle for each
 * checked, pressed and disabled combination.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    /// <summary>
    /// A bottom sheet with the primary button and an image toggle button next to it; IsChecked
    /// follows the toggle and a toggle runs ToggleClickCommand.
    /// </summary>
    public class TextButtonAndImageToggleButtonBottomSheet : SingleTextButtonBottomSheet, ITextAndImageButtonBottomSheet
    {
        private ImageToggleButtonLarge _imageToggleButton;
        /// <summary>
        /// Last checked state this sheet knows about. The setter compares against it to skip writes
        /// that change nothing.
        /// </summary>
        private bool _isChecked;

        public TextButtonAndImageToggleButtonBottomSheet(Context context) : base(context) { }
        protected TextButtonAndImageToggleButtonBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public TextButtonAndImageToggleButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public TextButtonAndImageToggleButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IImageToggleButton ImageToggleButton => _imageToggleButton;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // An unchanged value returns here. So OnToggle copying the toggle's own state back
                // raises no PropertyChanged when nothing moved.
                if (_isChecked == value) return;
                _isChecked = value;
                // Keeps the toggle's visual state in step when IsChecked is set from code or a
                // binding.
                _imageToggleButton.IsChecked = value;
                NotifyPropertyChanged(nameof(IsChecked));
            }
        }

        /// <summary>
        /// Optional outer command. It runs after IsChecked has been updated from a tap.
        /// </summary>
        public IMvxAsyncCommand ToggleClickCommand { get; set; }

        public string ImageResourceCheckedIdle { get => _imageToggleButton.ImageResourceCheckedIdle; set => _imageToggleButton.ImageResourceCheckedIdle = value; }
        public string ImageResourceUncheckedIdle { get => _imageToggleButton.ImageResourceUncheckedIdle; set => _imageToggleButton.ImageResourceUncheckedIdle = value; }
        public string ImageResourceCheckedPressed { get => _imageToggleButton.ImageResourceCheckedPressed; set => _imageToggleButton.ImageResourceCheckedPressed = value; }
        public string ImageResourceUncheckedPressed { get => _imageToggleButton.ImageResourceUncheckedPressed; set => _imageToggleButton.ImageResourceUncheckedPressed = value; }
        public string ImageResourceCheckedDisabled { get => _imageToggleButton.ImageResourceCheckedDisabled; set => _imageToggleButton.ImageResourceCheckedDisabled = value; }
        public string ImageResourceUncheckedDisabled { get => _imageToggleButton.ImageResourceUncheckedDisabled; set => _imageToggleButton.ImageResourceUncheckedDisabled = value; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            _imageToggleButton = new ImageToggleButtonLarge(Context);
            // The toggle's click goes through OnToggle, so IsChecked is refreshed before
            // ToggleClickCommand runs.
            _imageToggleButton.ClickCommand = new MvxAsyncCommand(OnToggle);
            // Added without an index, so it goes after the views already in the row, after the
            // primary button.
            _textButtonContainer.AddView(_imageToggleButton);
        }

        private Task OnToggle()
        {
            // Copies the toggle's current state in. The setter writes the same value back to the
            // toggle and notifies only if it differs from the stored flag.
            IsChecked = _imageToggleButton.IsChecked;
            // Returns the outer command's task so the wrapping MvxAsyncCommand can await it. With
            // no ToggleClickCommand set, a completed task is returned instead.
            return ToggleClickCommand?.ExecuteAsync() ?? Task.CompletedTask;
        }
    }
}
