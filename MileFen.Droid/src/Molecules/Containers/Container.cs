/*
 * A linear layout whose sizes are given in dp and converted to pixels when applied. Each
 * constructor runs Initialize, which sets the default style and then calls ApplyStyle and
 * ConstructComponent, the hooks subclasses override to set their style and build their children.
 * Spacing is kept as extra leading margins on the children and is recomputed whenever a child is
 * added or removed or the spacing or orientation changes. Background color, corner radius and
 * border share one GradientDrawable, which each of those setters edits.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Containers;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Molecules.Containers
{
    /// <summary>
    /// A linear layout whose spacing, padding, corner radius and border are given in dp. The
    /// spacing is put between the children as margins when they are added.
    /// </summary>
    public class Container : LinearLayout, IContainer, System.ComponentModel.INotifyPropertyChanged
    {
        private ViewOrientation _viewOrientation;
        private RgnColor _backgroundColor;
        private float _spacing;
        private float _paddingTop;
        private float _paddingRight;
        private float _paddingBottom;
        private float _paddingLeft;
        private float _cornerRadius;
        private RgnColor _borderColor;
        /// <summary>
        /// Holds, for each child, the margin parameters it was seen with and its own left and top
        /// margins before spacing. Spacing is added to those stored values rather than piling up on
        /// each update, and the weak keys do not keep removed children alive.
        /// </summary>
        private readonly System.Runtime.CompilerServices.ConditionalWeakTable<View, Tuple<MarginLayoutParams, int, int>> _ownMargins = new();
        private float _borderWidth;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public Container(Context context) : base(context)
        {
            Initialize();
        }

        protected Container(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
            Initialize();
        }

        public Container(Context context, IAttributeSet attributes) : base(context, attributes)
        {
            Initialize();
        }

        public Container(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// This runs inside the base constructor, so the overrides of ApplyStyle and
        /// ConstructComponent run before any subclass constructor body.
        /// </summary>
        private void Initialize()
        {
            ViewOrientation = ContainerStyles.ContainerDefaultStyle.Orientation;
            Spacing = ContainerStyles.ContainerDefaultStyle.Spacing;
            Padding = ContainerStyles.ContainerDefaultStyle.Padding;
            // Written to the field, so no drawable is made here. The background drawable is first
            // created when BackgroundColor, CornerRadius, BorderColor or BorderWidth is set.
            _backgroundColor = ContainerStyles.ContainerDefaultStyle.BackgroundColor;
            ApplyStyle();
            ConstructComponent();
        }

        /// <summary>
        /// Sets the style values; subclasses override it and call the base first.
        /// </summary>
        public virtual void ApplyStyle()
        {
        }

        /// <summary>
        /// Builds the child views; runs once, from the constructor, after ApplyStyle.
        /// </summary>
        protected virtual void ConstructComponent()
        {
        }

        protected virtual void ReadAttributes(Context context, IAttributeSet attributes)
        {
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public bool IsHidden
        {
            // Hidden means Gone, so the view takes no layout space. An Invisible view reads as not
            // hidden.
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public ViewOrientation ViewOrientation
        {
            get => _viewOrientation;
            set
            {
                _viewOrientation = value;
                // Any value other than Horizontal gives a vertical layout. Spacing is redone
                // because it moves between the left and top margins.
                Orientation = value == ViewOrientation.Horizontal ? Orientation.Horizontal : Orientation.Vertical;
                UpdateSpacing();
            }
        }

        public RgnColor BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                _backgroundColor = value;
                UpdateBackground();
            }
        }

        public float Spacing
        {
            get => _spacing;
            set
            {
                _spacing = value;
                UpdateSpacing();
            }
        }

        /// <summary>
        /// Sets all four paddings; the getter returns the top padding.
        /// </summary>
        public float Padding
        {
            get => _paddingTop;
            set
            {
                _paddingTop = _paddingRight = _paddingBottom = _paddingLeft = value;
                UpdatePadding();
            }
        }

        /// <summary>
        /// These hide View's pixel paddings only when used through the Container type. Each one
        /// takes dp and keeps the other three sides.
        /// </summary>
        public new float PaddingTop { get => _paddingTop; set { _paddingTop = value; UpdatePadding(); } }
        public new float PaddingRight { get => _paddingRight; set { _paddingRight = value; UpdatePadding(); } }
        public new float PaddingBottom { get => _paddingBottom; set { _paddingBottom = value; UpdatePadding(); } }
        public new float PaddingLeft { get => _paddingLeft; set { _paddingLeft = value; UpdatePadding(); } }

        public float CornerRadius
        {
            get => _cornerRadius;
            set
            {
                _cornerRadius = value;
                UpdateBackground();
            }
        }

        public float CurveHeight { get; set; }
        public bool HasMask { get; set; }

        public RgnColor BorderColor
        {
            get => _borderColor;
            set
            {
                _borderColor = value;
                UpdateBackground();
            }
        }

        public float BorderWidth
        {
            get => _borderWidth;
            set
            {
                _borderWidth = value;
                UpdateBackground();
            }
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            // Spacing is recomputed for every child, since the new one may be inserted before
            // others and change which child comes first.
            base.AddView(child, index, @params);
            UpdateSpacing();
        }

        public override void RemoveView(View view)
        {
            // Recomputing lets a child that has become first lose its spacing margin.
            base.RemoveView(view);
            UpdateSpacing();
        }

        protected void UpdatePadding()
        {
            SetPadding((int)Context.DpToPixels(_paddingLeft), (int)Context.DpToPixels(_paddingTop), (int)Context.DpToPixels(_paddingRight), (int)Context.DpToPixels(_paddingBottom));
        }

        /// <summary>
        /// Every child after the first gets the spacing added to the leading margin it was given.
        /// </summary>
        protected void UpdateSpacing()
        {
            // Truncated to whole pixels once. The child's index, not a count of children with
            // margins, decides which child is first.
            var spacing = (int)Context.DpToPixels(_spacing);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (!(child.LayoutParameters is MarginLayoutParams margins)) continue;
                // A child is recorded the first time it is seen. It is recorded again when it has
                // a new parameters object, whose margins are then taken as its own.
                if (!_ownMargins.TryGetValue(child, out var own) || !ReferenceEquals(own.Item1, margins))
                {
                    own = Tuple.Create(margins, margins.LeftMargin, margins.TopMargin);
                    _ownMargins.AddOrUpdate(child, own);
                }
                // Example: spacing of 10 dp at a density of 2 gives 20 px. In a horizontal
                // container, the second child's left margin becomes its own plus 20 and its top
                // margin returns to its own, so switching orientation moves the spacing without
                // leftovers.
                var value = i == 0 ? 0 : spacing;
                margins.LeftMargin = own.Item2 + (_viewOrientation == ViewOrientation.Horizontal ? value : 0);
                margins.TopMargin = own.Item3 + (_viewOrientation == ViewOrientation.Horizontal ? 0 : value);
            }
        }

        protected virtual void UpdateBackground()
        {
            // An existing gradient drawable is edited in place; any other kind of background is
            // replaced by a new one.
            var drawable = Background as GradientDrawable ?? new GradientDrawable();
            drawable.SetColor(((System.Drawing.Color)_backgroundColor).ToAndroidColor());
            drawable.SetCornerRadius(Context.DpToPixels(_cornerRadius));
            // A border needs both a color and a positive width. Otherwise a zero stroke removes
            // any earlier border.
            if (_borderColor != null && _borderWidth > 0)
            {
                drawable.SetStroke((int)Context.DpToPixels(_borderWidth), ((System.Drawing.Color)_borderColor).ToAndroidColor());
            }
            else
            {
                drawable.SetStroke(0, 0);
            }
            // Needed the first time, when the drawable is new.
            Background = drawable;
        }
    }
}
