/*
 * An image button that flips IsChecked on each enabled click and then fires ClickCommand. It picks
 * its drawable and tint from the checked and disabled flags. Every change to state, image names or
 * tints runs UpdateImage, which looks up the drawable by name and either sets or clears a colour
 * filter. Width and Height are held in dp and written into the layout parameters, which they then
 * override. Subclasses supply ApplyStyle, which runs during construction and again whenever
 * IsAlternative changes.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Core.Resources.Utils;
using MileFen.Droid.Resources.Utils;
using MileFen.Droid.Source.Extentions;
using Color = System.Drawing.Color;

namespace MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons
{
    /// <summary>
    /// Image button that flips IsChecked on each click and shows the image of its state
    /// (checked/unchecked, idle/pressed/disabled). Undefined tints leave the image colours as
    /// they are.
    /// </summary>
    public abstract class BaseImageToggleButton : Android.Widget.ImageButton, IImageToggleButton
    {
        private bool _isChecked;
        private bool _isDisabled;
        private bool _isAlternative;
        private float _width;
        private float _height;
        private float _paddingImage;
        private string _imageResourceUncheckedIdle;
        private string _imageResourceCheckedIdle;
        /// <summary>
        /// UndefinedColor marks "no tint", which UpdateImage turns into clearing the colour filter.
        /// </summary>
        private Color _imageTintIdleUnchecked = ColorUtils.UndefinedColor;
        private Color _imageTintIdleChecked = ColorUtils.UndefinedColor;
        private Color _imageTintDisabled = ColorUtils.UndefinedColor;

        protected BaseImageToggleButton(Context context) : base(context) { Initialize(); }
        protected BaseImageToggleButton(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { Initialize(); }
        protected BaseImageToggleButton(Context context, IAttributeSet attributes) : base(context, attributes) { Initialize(); }
        protected BaseImageToggleButton(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { Initialize(); }

        public abstract void ApplyStyle();

        /// <summary>
        /// Runs from every constructor, so every instance gets the same look and click hook, and
        /// ApplyStyle runs before any property is set from outside.
        /// </summary>
        private void Initialize()
        {
            // Removing the state-list animator drops the platform's press and elevation animation,
            // and the transparent background leaves only the image visible.
            StateListAnimator = null;
            SetBackgroundColor(Color.Transparent.ToAndroidColor());
            SetScaleType(ScaleType.FitCenter);
            ApplyStyle();
            Click += OnButtonClicked;
        }

        /// <summary>
        /// Raised with the new value after the image has been updated; TabBar uses it to move its
        /// selection.
        /// </summary>
        public event EventHandler<bool> CheckedStateChanged;

        /// <summary>
        /// Lets a two-way binding on IsChecked see the changes.
        /// </summary>
        public event EventHandler IsCheckedChanged;

        public IMvxAsyncCommand ClickCommand { get; set; }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            // Gone, not Invisible, so a hidden button gives up its space.
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Setting the same value returns early, so neither event is raised and listeners
                // cannot loop through repeated equal writes.
                if (_isChecked == value) return;
                _isChecked = value;
                UpdateImage();
                // CheckedStateChanged runs before IsCheckedChanged, so a TabBar reacting to it has
                // already unchecked the other buttons before bindings see this change.
                CheckedStateChanged?.Invoke(this, value);
                IsCheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                // The platform Enabled flag is not touched; clicks are still delivered and are
                // ignored in OnButtonClicked.
                _isDisabled = value;
                UpdateImage();
            }
        }

        public bool IsAlternative
        {
            get => _isAlternative;
            set
            {
                // ApplyStyle runs only on a real change, because it may reset many properties.
                if (_isAlternative == value) return;
                _isAlternative = value;
                ApplyStyle();
            }
        }

        /// <summary>
        /// Hides View.Width, which reports measured pixels, with a size in dp; setting 0 or less
        /// leaves that dimension to the layout parameters.
        /// </summary>
        public new float Width
        {
            get => _width;
            set
            {
                _width = value;
                UpdateSize();
            }
        }

        public new float Height
        {
            get => _height;
            set
            {
                _height = value;
                UpdateSize();
            }
        }

        public float PaddingImage
        {
            get => _paddingImage;
            set
            {
                _paddingImage = value;
                // The dp value becomes the same pixel padding on all four sides, which shrinks the
                // area FitCenter draws into.
                var padding = (int)Context.DpToPixels(value);
                SetPadding(padding, padding, padding, padding);
            }
        }

        /// <summary>
        /// Only the idle names refresh the image when set. The disabled names are read only on the
        /// next UpdateImage, so setting them before IsDisabled is the order that shows them.
        /// </summary>
        public string ImageResourceUncheckedIdle { get => _imageResourceUncheckedIdle; set { _imageResourceUncheckedIdle = value; UpdateImage(); } }
        public string ImageResourceCheckedIdle { get => _imageResourceCheckedIdle; set { _imageResourceCheckedIdle = value; UpdateImage(); } }
        public string ImageResourceUncheckedPressed { get; set; }
        public string ImageResourceCheckedPressed { get; set; }
        public string ImageResourceUncheckedDisabled { get; set; }
        public string ImageResourceCheckedDisabled { get; set; }

        public Color ImageTintIdleUnchecked { get => _imageTintIdleUnchecked; set { _imageTintIdleUnchecked = value; UpdateImage(); } }
        public Color ImageTintIdleChecked { get => _imageTintIdleChecked; set { _imageTintIdleChecked = value; UpdateImage(); } }
        public Color ImageTintPressed { get; set; } = ColorUtils.UndefinedColor;
        public Color ImageTintDisabled { get => _imageTintDisabled; set { _imageTintDisabled = value; UpdateImage(); } }

        public override ViewGroup.LayoutParams LayoutParameters
        {
            get => base.LayoutParameters;
            set
            {
                // Every assignment, including one made by a parent such as TabBar's weighted width
                // of 0, has the fixed dp size written over it whenever Width or Height is above 0.
                if (value != null && _width > 0) value.Width = (int)Context.DpToPixels(_width);
                if (value != null && _height > 0) value.Height = (int)Context.DpToPixels(_height);
                base.LayoutParameters = value;
            }
        }

        private void UpdateSize()
        {
            // Reassigns the parameters so they pass through the override above; if no parameters
            // exist yet, wrap-content margin parameters are created.
            var layoutParameters = LayoutParameters ?? new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            LayoutParameters = layoutParameters;
        }

        private void UpdateImage()
        {
            string resource;
            if (_isDisabled)
            {
                // A disabled button uses its disabled image when one is named, and otherwise falls
                // back to the idle image for the same checked state.
                resource = _isChecked ? ImageResourceCheckedDisabled ?? _imageResourceCheckedIdle : ImageResourceUncheckedDisabled ?? _imageResourceUncheckedIdle;
            }
            else
            {
                resource = _isChecked ? _imageResourceCheckedIdle : _imageResourceUncheckedIdle;
            }

            var drawable = DrawableUtils.GetDrawableForName(resource, Context);
            // A name that resolves to no drawable, including a null name, keeps whatever image is
            // already shown.
            if (drawable != null)
            {
                SetImageDrawable(drawable);
            }

            // The disabled tint wins over both checked tints; otherwise the tint follows the
            // checked state.
            var tint = _isDisabled ? _imageTintDisabled : _isChecked ? _imageTintIdleChecked : _imageTintIdleUnchecked;
            // Compared by ARGB because System.Drawing.Color equality also compares how a colour
            // was named, so a value-equal colour built another way could fail ==.
            if (tint.ToArgb() == ColorUtils.UndefinedColor.ToArgb())
            {
                ClearColorFilter();
            }
            else
            {
                // SrcIn paints the tint only where the image has pixels, keeping the image's shape
                // and alpha while replacing its colours.
                SetColorFilter(tint.ToAndroidColor(), PorterDuff.Mode.SrcIn);
            }
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // A disabled button neither toggles nor runs its command.
            if (_isDisabled) return;
            // Toggling first means the CheckedStateChanged listeners have run before the command
            // starts; the command is not awaited.
            IsChecked = !IsChecked;
            ClickCommand?.ExecuteAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooks the handler added in Initialize before the base view releases its native
                // peer.
                Click -= OnButtonClicked;
            }
            base.Dispose(disposing);
        }
    }
}
