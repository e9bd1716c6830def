/*
 * Builds a vertical header from a status indicator bar and a navigation bar, and exposes the
 * navigation bar's title, button images and button commands as pass-through properties.
 * ConstructComponent adds the two bars in that order; BaseHeader<T> calls it first and then
 * appends its header content, so the content is the last child in the stack. After each layout,
 * OnLayout converts the height from pixels to dp and sends it to HeightChangedCommand whenever it
 * differs from the last height seen. The scroll-effect methods only store or clear the scroll view
 * reference.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Definitions.Molecules.Headers;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Core.Definitions.Molecules.StatusIndicatorBars;
using MileFen.Core.Enums;
using MileFen.Core.Resources.Styles.Headers;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.NavigationBars;
using MileFen.Droid.Source.Molecules.StatusIndicatorBars;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;

namespace MileFen.Droid.Source.Molecules.Headers
{
    /// <summary>
    /// A header: status indicator bar, navigation bar (back button, title, right buttons) and,
    /// in the subclasses, a header content below. Height changes are reported to
    /// HeightChangedCommand in dp.
    /// </summary>
    public abstract class BaseHeader : Container, IBaseHeader
    {
        private NavigationBar _navigationBar;
        private StatusIndicatorBar _statusIndicatorBar;
        private bool _showStatusIndicatorBar;
        /// <summary>
        /// -1 matches no real height, so the first layout always reports.
        /// </summary>
        private int _lastHeight = -1;

        protected BaseHeader(Context context) : base(context) { }
        protected BaseHeader(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseHeader(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseHeader(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IStatusIndicatorBar StatusIndicatorBar
        {
            get => _statusIndicatorBar;
            // Only a StatusIndicatorBar instance replaces the field; any other value, null
            // included, keeps the current bar.
            set => _statusIndicatorBar = value as StatusIndicatorBar ?? _statusIndicatorBar;
        }

        public NavigationBar NavigationBar => _navigationBar;

        INavigationBar IBaseHeader.NavigationBar => _navigationBar;

        /// <summary>
        /// These three read through to the navigation bar, so they throw a null reference error if
        /// ConstructComponent has not built it yet.
        /// </summary>
        public ImageButton NavigationLeftImageButton => _navigationBar.NavigationLeftImageButton;
        public ImageButton NavigationFirstRightImageButton => _navigationBar.NavigationFirstRightImageButton;
        public ImageButton NavigationSecondRightImageButton => _navigationBar.NavigationSecondRightImageButton;

        public bool ShowStatusIndicatorBar
        {
            get => _showStatusIndicatorBar;
            set
            {
                _showStatusIndicatorBar = value;
                // Needs ConstructComponent to have created the bar; the flag is also kept for the
                // getter.
                _statusIndicatorBar.ShouldAppear = value;
            }
        }

        public string NavigationBarTitle { get => _navigationBar.Title; set => _navigationBar.Title = value; }

        public string LeftImageButtonResource { get => _navigationBar.LeftImageButtonImageResource; set => _navigationBar.LeftImageButtonImageResource = value; }
        public string FirstRightImageButtonResource { get => _navigationBar.FirstRightImageButtonImageResource; set => _navigationBar.FirstRightImageButtonImageResource = value; }
        public string SecondRightImageButtonResource { get => _navigationBar.SecondRightImageButtonImageResource; set => _navigationBar.SecondRightImageButtonImageResource = value; }

        public IMvxAsyncCommand LeftImageButtonCommand { get => _navigationBar.LeftImageButtonCommand; set => _navigationBar.LeftImageButtonCommand = value; }
        public IMvxAsyncCommand FirstRightImageButtonCommand { get => _navigationBar.FirstRightImageButtonCommand; set => _navigationBar.FirstRightImageButtonCommand = value; }
        public IMvxAsyncCommand SecondRightImageButtonCommand { get => _navigationBar.SecondRightImageButtonCommand; set => _navigationBar.SecondRightImageButtonCommand = value; }

        /// <summary>
        /// Called from OnLayout with the height in dp, once for each distinct height.
        /// </summary>
        public IMvxCommand<float> HeightChangedCommand { get; set; }

        /// <summary>
        /// The scroll view whose scrolling would collapse the header content; kept, not animated.
        /// </summary>
        public object ScrollEffectView { get; private set; }

        /// <summary>
        /// Stores the view only; updatePaddingForScrollView and isContentFadeOutOnScroll are not
        /// used.
        /// </summary>
        public void AddScrollEffectToHeaderContent(object scrollView, bool updatePaddingForScrollView = false, bool isContentFadeOutOnScroll = false)
        {
            ScrollEffectView = scrollView;
        }

        /// <summary>
        /// The interface version has no fade flag, so the default of false is passed.
        /// </summary>
        void IBaseHeader.AddScrollEffectToHeaderContent(object scrollView, bool updatePaddingForScrollView) => AddScrollEffectToHeaderContent(scrollView, updatePaddingForScrollView);

        public void RemoveScrollEffectToHeaderContent(bool resetDividerAlphaValue = true)
        {
            // resetDividerAlphaValue is not used; only the stored view is cleared.
            ScrollEffectView = null;
        }

        public override void ApplyStyle()
        {
            // The header's padding, curve and background are assigned after the base style, so
            // they win over anything the base sets for the same properties.
            base.ApplyStyle();
            PaddingTop = HeaderStyle.BaseHeaderStyle.PaddingTop;
            PaddingBottom = HeaderStyle.BaseHeaderStyle.PaddingBottom;
            PaddingLeft = HeaderStyle.BaseHeaderStyle.PaddingLeft;
            PaddingRight = HeaderStyle.BaseHeaderStyle.PaddingRight;
            CurveHeight = HeaderStyle.BaseHeaderStyle.CurveHeight;
            BackgroundColor = HeaderStyle.BaseHeaderStyle.BackgroundColor;
        }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Vertical with no spacing, so the bars and the content stack edge to edge.
            ViewOrientation = ViewOrientation.Vertical;
            Spacing = 0;
            _statusIndicatorBar = new StatusIndicatorBar(Context);
            // Full width and wrap-content height; the divider insets come from the header style.
            _navigationBar = new NavigationBar(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                DividerPaddingLeft = HeaderStyle.BaseHeaderStyle.DividerPaddingLeft,
                DividerPaddingRight = HeaderStyle.BaseHeaderStyle.DividerPaddingRight
            };
            AddView(_statusIndicatorBar);
            AddView(_navigationBar);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            // The height is in pixels and the command gets dp. Example: with b 400 and t 232 the
            // height is 168 px, which at density 2.0 is sent as 84.
            var height = b - t;
            if (height != _lastHeight)
            {
                _lastHeight = height;
                var density = Resources.DisplayMetrics.Density;
                // If the density is not positive, the raw pixel height is sent instead.
                HeightChangedCommand?.Execute(density > 0 ? height / density : height);
            }
        }
    }

    /// <summary>
    /// A header whose content view is created by CreateHeaderContent and added below the
    /// navigation bar.
    /// </summary>
    public abstract class BaseHeader<T> : BaseHeader, IBaseHeader<T> where T : IHeaderContent
    {
        private T _headerContent;

        protected BaseHeader(Context context) : base(context) { }
        protected BaseHeader(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        protected BaseHeader(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected BaseHeader(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public T HeaderContent
        {
            get => _headerContent;
            set
            {
                // Non-View content, such as null, is only stored; a View is appended after the
                // existing children.
                if (_headerContent is View oldView) RemoveView(oldView);
                _headerContent = value;
                if (value is View newView) AddView(newView);
            }
        }

        /// <summary>
        /// Called once from ConstructComponent; returning null leaves the header with no content
        /// view.
        /// </summary>
        protected abstract T CreateHeaderContent();

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // Runs after base.ConstructComponent, so the content view lands below the navigation
            // bar.
            HeaderContent = CreateHeaderContent();
        }
    }
}
