/*
 * Builds a bottom sheet row that keeps the base single-text-button layout and adds a large image
 * toggle button to its text button container. The toggle's click runs OnToggle, which copies the
 * toggle's state into IsChecked and then runs the optional ToggleClickCommand. IsChecked and the
 * image resource properties write through to the toggle, so they rely on ConstructComponent having
 * created it first.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Resources.Styles.BottomSheets;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using System;
using System.Threading.Tasks;

namespace MileFen.Droid.Source.Molecules.BottomSheets.SingleTextButtonBottomSheets
{
    public class BottomSheetSingleTextImageButton : BaseSingleTextButtonBottomSheet
    {
        /// <summary>
        /// Assigned only in AddImageToggleButton; until then it is null and every member that
        /// forwards to it would throw.
        /// </summary>
        public IImageToggleButton ImageToggleButton { get; private set; }

        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // A repeated value raises no change notice and leaves the button alone; a new
                // value copied in by OnToggle notifies once and is written back to the button
                // unchanged.
                if (_isChecked == value) return;
                _isChecked = value;
                NotifyPropertyChanged(nameof(IsChecked));
                ImageToggleButton.IsChecked = value;
            }
        }

        private IMvxAsyncCommand _toggleCommand;
        /// <summary>
        /// May stay null; OnToggle then returns a completed task without running anything.
        /// </summary>
        public IMvxAsyncCommand ToggleClickCommand { get => _toggleCommand; set => _toggleCommand = value; }

        /// <summary>
        /// None of the image resource properties stores a value; each reads and writes the toggle
        /// button directly.
        /// </summary>
        public string ImageResourceUncheckedIdle { get => ImageToggleButton.ImageResourceUncheckedIdle; set => ImageToggleButton.ImageResourceUncheckedIdle = value; }

        public string ImageResourceCheckedIdle { get => ImageToggleButton.ImageResourceCheckedIdle; set => ImageToggleButton.ImageResourceCheckedIdle = value; }

        public string ImageResourceUncheckedPressed { get => ImageToggleButton.ImageResourceUncheckedPressed; set => ImageToggleButton.ImageResourceUncheckedPressed = value; }

        public string ImageResourceCheckedPressed { get => ImageToggleButton.ImageResourceCheckedPressed; set => ImageToggleButton.ImageResourceCheckedPressed = value; }

        public string ImageResourceUncheckedDisabled { get => ImageToggleButton.ImageResourceUncheckedDisabled; set => ImageToggleButton.ImageResourceUncheckedDisabled = value; }

        public string ImageResourceCheckedDisabled { get => ImageToggleButton.ImageResourceCheckedDisabled; set => ImageToggleButton.ImageResourceCheckedDisabled = value; }

        public BottomSheetSingleTextImageButton(Context context) : base(context)
        {
        }

        public BottomSheetSingleTextImageButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public BottomSheetSingleTextImageButton(Context context, IAttributeSet attributes) : base(context, attributes)
        {
        }

        public BottomSheetSingleTextImageButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            BackgroundColor = (RgnColor)BottomSheetStyles.BottomSheetSingleTextImageButtonStyle.BackgroundColor;
            DividerPaddingLeft = 20;
            DividerPaddingRight = 20;
            Padding = 0;
            Spacing = 0;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            AddImageToggleButton();
        }

        private void AddImageToggleButton()
        {
            ImageToggleButton = new ImageToggleButtonLarge(Context)
            {
                ImageTintIdleChecked = ColorUtils.UndefinedColor,
                ImageTintIdleUnchecked = ColorUtils.UndefinedColor,
                ImageTintPressed = ColorUtils.UndefinedColor,
                ImageTintDisabled = ColorUtils.UndefinedColor,
            };
            ImageToggleButton.ClickCommand = new MvxAsyncCommand(OnToggle);
            // The cast to the concrete type is needed because AddView takes a view, not the
            // interface.
            _textButtonContainer.AddView((ImageToggleButtonLarge)ImageToggleButton);
        }

        private Task OnToggle()
        {
            IsChecked = ImageToggleButton.IsChecked;
            // IsChecked is synced before the external command runs, so its handler sees the new
            // state.
            return ToggleClickCommand?.ExecuteAsync() ?? Task.CompletedTask;
        }
    }
}
