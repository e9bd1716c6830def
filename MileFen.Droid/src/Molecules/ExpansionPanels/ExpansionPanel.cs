/*
 * Builds a header row (left icon, title, chevron) and a divider, and places a content container
 * given from outside below them, or above them when inverted. Tapping the header flips IsExpanded,
 * whose setter calls UpdateExpansion to pick the title, rotate and tint the chevron and show or
 * collapse the content, then raises ExpansionChanged and a property notification. ArrangeChildren
 * rebuilds the child order whenever the inversion or the content changes. Both helpers return
 * early until ConstructComponent has created the header and title, so values set earlier wait in
 * fields and are applied when ConstructComponent calls both at its end.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Atoms.Dividers;
using MileFen.Core.Definitions.Atoms.ImageViews;
using MileFen.Core.Definitions.Atoms.TextFields;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.ExpansionPanel;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;

namespace MileFen.Droid.Source.Molecules.ExpansionPanels
{
    /// <summary>
    /// A header row (icon, title, chevron) that shows or hides ContentContainer when tapped; the
    /// title is CollapsedTitleText or ExpandedTitleText. An inverted panel has its content above
    /// the header row.
    /// </summary>
    public class ExpansionPanel : Container, IExpansionPanel
    {
        private Container _headerRow;
        private Container _dividerContainer;
        private DefaultDivider _divider;
        private ImageView _leftImageView;
        private ImageView _rightImageView;
        private BodyMTextField _titleTextField;
        private IContainer _contentContainer;
        private bool _isExpanded;
        private bool _isInverted;
        private string _collapsedTitleText;
        private string _expandedTitleText;
        private Color _rightImageTintColorIdle;
        private Color _rightImageTintColorActive;

        public ExpansionPanel(Context context) : base(context) { }
        protected ExpansionPanel(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ExpansionPanel(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ExpansionPanel(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public event EventHandler ExpansionChanged;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Setting the current value does nothing: no repaint, no event and no
                // notification.
                if (_isExpanded == value) return;
                _isExpanded = value;
                UpdateExpansion();
                // ExpansionChanged fires before the property-changed notification, and only after
                // the views already show the new state.
                ExpansionChanged?.Invoke(this, EventArgs.Empty);
                NotifyPropertyChanged(nameof(IsExpanded));
            }
        }

        public IImageView LeftImageView => _leftImageView;
        public IImageView RightImageView => _rightImageView;
        public IDivider Divider => _divider;
        /// <summary>
        /// Both title properties return the same single field, so styling applied through either
        /// one affects the title in both states.
        /// </summary>
        public ITextField CollapsedTitleTextField => _titleTextField;
        public ITextField ExpandedTitleTextField => _titleTextField;

        /// <summary>
        /// Titles and chevron tints are kept in fields and reapplied through UpdateExpansion, so
        /// changing one while expanded updates the view at once.
        /// </summary>
        public string ExpandedTitleText { get => _expandedTitleText; set { _expandedTitleText = value; UpdateExpansion(); } }
        public string CollapsedTitleText { get => _collapsedTitleText; set { _collapsedTitleText = value; UpdateExpansion(); } }

        public string LeftImageResource
        {
            get => _leftImageView.ImageResource;
            set
            {
                _leftImageView.ImageResource = value;
                _leftImageView.IsHidden = string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// An alias that goes through LeftImageResource, so it also hides the icon for a null or
        /// empty value.
        /// </summary>
        public string LeftIconImageResource { get => LeftImageResource; set => LeftImageResource = value; }

        public Color TextTintColor { get => _titleTextField.TextTintColor; set => _titleTextField.TextTintColor = value; }
        public Color LeftImageTintColor { get => _leftImageView.ImageTintColor; set => _leftImageView.ImageTintColor = value; }
        public Color RightImageTintColorIdle { get => _rightImageTintColorIdle; set { _rightImageTintColorIdle = value; UpdateExpansion(); } }
        public Color RightImageTintColorActive { get => _rightImageTintColorActive; set { _rightImageTintColorActive = value; UpdateExpansion(); } }
        public Color DividerColor { get => _divider.BackgroundColor; set => _divider.BackgroundColor = value; }
        /// <summary>
        /// Divider padding is applied to its wrapping container, which insets the divider from the
        /// panel edges.
        /// </summary>
        public float DividerPaddingLeft { get => _dividerContainer.PaddingLeft; set => _dividerContainer.PaddingLeft = value; }
        public float DividerPaddingRight { get => _dividerContainer.PaddingRight; set => _dividerContainer.PaddingRight = value; }

        public bool IsInvertedExpansionPanel
        {
            get => _isInverted;
            set
            {
                _isInverted = value;
                // Re-adds every child so the content moves to the other side of the header.
                ArrangeChildren();
            }
        }

        public IContainer ContentContainer
        {
            get => _contentContainer;
            set
            {
                // The old content is taken out of this panel before it is replaced.
                if (_contentContainer is View oldView) RemoveView(oldView);
                _contentContainer = value;
                // Detaches the new content from any earlier parent, because Android does not allow
                // adding a view that already has one.
                if (value is View newView) newView.RemoveViewFromParent();
                ArrangeChildren();
                // Applies the current state to the new content, so content given to a collapsed
                // panel is collapsed straight away.
                UpdateExpansion();
            }
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            ViewOrientation = ViewOrientation.Vertical;
            Spacing = 0;
            _headerRow = new Container(Context) { ViewOrientation = ViewOrientation.Horizontal, Padding = 0, Spacing = 10, Clickable = true };
            _headerRow.SetGravity(GravityFlags.CenterVertical);
            // 24 dp converted to pixels gives both icons the same square size on any screen
            // density.
            var imageSize = (int)Context.DpToPixels(24);
            _leftImageView = new ImageView(Context) { IsHidden = true, LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
            // Zero width with weight 1 lets the title fill the space between the two icons.
            _titleTextField = new BodyMTextField(Context) { LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1) };
            _rightImageView = new ImageView(Context) { ImageResource = "basic_chevron_down", LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
            _headerRow.AddView(_leftImageView);
            _headerRow.AddView(_titleTextField);
            _headerRow.AddView(_rightImageView);
            _headerRow.Click += (s, e) => IsExpanded = !IsExpanded;
            _dividerContainer = new Container(Context) { Padding = 0, Spacing = 0 };
            _divider = new DefaultDivider(Context);
            _dividerContainer.AddView(_divider);
            // Applies inversion, content, titles and tints that may have been set before
            // construction.
            ArrangeChildren();
            UpdateExpansion();
        }

        private void ArrangeChildren()
        {
            // The header is null until ConstructComponent creates it. Nothing can be arranged
            // before then, and the call at the end of construction does the work.
            if (_headerRow == null) return;
            RemoveAllViews();
            var content = _contentContainer as View;
            // Inverted order is content, header, divider; normal order is header, divider,
            // content.
            if (_isInverted && content != null) AddView(content);
            AddView(_headerRow);
            AddView(_dividerContainer);
            if (!_isInverted && content != null) AddView(content);
        }

        private void UpdateExpansion()
        {
            if (_titleTextField == null) return;
            // Falls back to the other title when the one for the current state is null. For
            // example, with collapsed "More" and expanded null, the expanded panel also shows
            // "More". An empty string does not fall back.
            _titleTextField.Text = _isExpanded ? _expandedTitleText ?? _collapsedTitleText : _collapsedTitleText ?? _expandedTitleText;
            // A 180-degree rotation turns the down chevron upward while expanded.
            _rightImageView.Rotation = _isExpanded ? 180 : 0;
            _rightImageView.ImageTintColor = _isExpanded ? _rightImageTintColorActive : _rightImageTintColorIdle;
            if (_contentContainer is View content)
            {
                // Gone rather than Invisible, so collapsed content takes no space.
                content.Visibility = _isExpanded ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }
}
