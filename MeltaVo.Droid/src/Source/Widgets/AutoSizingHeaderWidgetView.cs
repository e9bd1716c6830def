/*
 * Builds a collapsible header bar: a vertical LinearLayout holding one wrapper, which contains a
 * FrameLayout row above a shadow strip. The row has a left icon, a centered single-line title and
 * up to two right icons, all configured from styled XML attributes. Property setters push each
 * value straight into the child views and raise events, so the child views must exist before any
 * attribute is applied. Once a scrolling view is assigned to ScrollerView, its scroll events come
 * through AutoSizingHeaderWidget's listener factory and go to a ScrollBasedHeaderResizer built
 * around this view. ScaleToHeight resizes the left icon, the title's left padding and the title
 * font in step with a new header height, each clamped between configured limits. Icon size, font
 * size and title padding are carried through instance-state save and restore.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Controls;
using View = Android.Views.View;

namespace MeltaVo.Droid.Source.Widgets
{
    /// <summary>
    /// The header is a LinearLayout whose only child is mTotalWrapper; all visible parts live
    /// inside that wrapper, and ScaleToHeight changes the wrapper's height rather than this view's.
    /// </summary>
    public class AutoSizingHeaderWidgetView : LinearLayout
    {
        /// <summary>
        /// Starts true, so the IconTint assignment in ApplyAttributes applies a color filter before
        /// IconTintingEnabled is read from the attributes.
        /// </summary>
        private bool mToolbarIconTintingEnabled = true;
        private int mMinimumToolbarHeight;
        private int mMaximumToolbarHeight;
        private int mMaximumIconSize;
        private int mMinumumIconSize;
        private int mMaximumIconSpacing;
        private int mMinimalIconSpacing;
        private int mToolbarPaddingLeft;
        private int mToolbarPaddingRight;
        private int mToolbarEnlargingPoint;
        private int mCompatShadowHeight;
        private bool mIsElevated;
        private bool mCompatElevationEnabled;
        private string mToolbarTitle = string.Empty;
        private Color mCompatShadowColor;
        private Color mToolbarIconTintColor;
        private Color mIconBackgroundColor;
        private Color mTitleTextColor;
        private Color mMainBackgroundColor;
        private Drawable mToolbarIcon;
        private Drawable mToolbarIconRight;
        private Drawable mToolbarIconSecondRight;
        private LinearLayout mTotalWrapper;
        private View mShadowView;
        private FrameLayout mContentView;
        private TitleTextView mTitleView;
        private LinearLayout mIconWrapperView;
        private ImageView mIconView;
        private LinearLayout mIconWrapperViewRight;
        public ImageView mIconViewRight;
        public ImageView mIconViewSecondRight;
        private float mCurrentFontSize;
        /// <summary>
        /// -1 means no maximum font size yet; it is replaced either by the styled attribute or, on
        /// the first layout, by the title's measured text size.
        /// </summary>
        private float mMaxFontSize = -1;
        /// <summary>
        /// Overwritten in ApplyAttributes, where the attribute default is 40 pixels.
        /// </summary>
        private float mMinFontSize = 15;
        private bool mResizingEnabled = false;
        /// <summary>
        /// True only when the styled maximum font size came out positive, which tells
        /// OnInitialLayout to apply that size instead of adopting the title's own.
        /// </summary>
        private bool mInitialFontSizeConfigured = false;
        /// <summary>
        /// Guards OnInitialLayout so that only the first global layout pass sets the font limits.
        /// </summary>
        private bool mLoadedInitially = false;
        private AutoSizingHeaderWidget.ScrollBasedHeaderResizer mResizer;
        private AutoSizingHeaderWidget.IScrollPublishingScrollListener mScrollListener;
        private View mScrollingView;
        /// <summary>
        /// Stored and returned without being read anywhere in this class.
        /// </summary>
        private int mLastResizedBy = -1;
        private RelativeLayout mIconRightWrapper;

        /// <summary>
        /// Wrapper for the second right icon; it is public so callers can reach it, and it keeps
        /// its 48dp width even when the icon inside is hidden.
        /// </summary>
        public RelativeLayout IconSecondRightWrapper
        {
            get; private set;
        }

        public AutoSizingHeaderWidgetView(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public AutoSizingHeaderWidgetView(Context context) : this(context, null)
        {
        }

        public AutoSizingHeaderWidgetView(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.autoSizingHeaderWidgetViewStyle)
        {
        }

        /// <summary>
        /// The order matters: InitializeView creates the child views that every property setter in
        /// ApplyAttributes writes to. ApplyInitialScale then reads MaximumIconSize, which
        /// ApplyAttributes has just set.
        /// </summary>
        public AutoSizingHeaderWidgetView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            InitializeView();
            ApplyAttributes(attrs, defStyle);
            ApplyInitialScale();

            // The resizer is created last, and scroll events only reach it after ScrollerView is
            // assigned.
            mResizer = new AutoSizingHeaderWidget.ScrollBasedHeaderResizer(this);
        }

        private void InitializeView()
        {
            // Children stack top to bottom: mTotalWrapper, and inside it the content row followed
            // by the shadow strip.
            Orientation = Android.Widget.Orientation.Vertical;

            mTotalWrapper = new LinearLayout(Context);
            mTotalWrapper.Orientation = Android.Widget.Orientation.Vertical;
            mTotalWrapper.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

            mContentView = new FrameLayout(Context);
            // Weight 1 lets the content row take the wrapper's height left over after the 5px
            // shadow strip.
            mContentView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent, 1);

            //left icon 
            mIconWrapperView = new LinearLayout(Context);
            mIconWrapperView.Id = Resource.Id.autoSizingHeader_leftIconWrapper;
            mIconWrapperView.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
            mIconWrapperView.SetGravity(GravityFlags.Center);
            mIconView = new ImageView(Context);
            mIconView.SetScaleType(ImageView.ScaleType.FitXy);
            mIconView.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            mIconWrapperView.AddView(mIconView);
            // These FrameLayout parameters are passed to AddView below and become the wrapper's
            // layout parameters, replacing the LinearLayout ones set above. ApplyInitialScale
            // later writes its width and height into them.
            FrameLayout.LayoutParams iconWrapperLayoutParams = new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            iconWrapperLayoutParams.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
            // Taps anywhere on the left wrapper, not just on the image, raise OnLeftButtonClicked.
            this.mIconWrapperView.Click += delegate (object sender, EventArgs e)
            {
                RaiseOnClickLeftButton();
            };
            mContentView.AddView(mIconWrapperView, iconWrapperLayoutParams);

            //title header 
            mTitleView = new TitleTextView(Context);
            mTitleView.Id = Resource.Id.autoSizingHeader_title;
            mTitleView.Gravity = GravityFlags.Center;
            // The title fills the whole row and centers its text. ApplyInitialScale later pads it
            // 48dp on each side so the text stays clear of the icons layered beside it.
            FrameLayout.LayoutParams titleSizeLayoutParams = new FrameLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            mContentView.AddView(mTitleView, titleSizeLayoutParams);

            //right icon 
            var width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 48, Resources.DisplayMetrics);
            mIconRightWrapper = new RelativeLayout(Context);
            mIconRightWrapper.LayoutParameters = new LayoutParams(width, LayoutParams.MatchParent);

            var iconRightLayout = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            iconRightLayout.AddRule(LayoutRules.CenterInParent);

            mIconViewRight = new ImageView(Context);
            mIconViewRight.SetScaleType(ImageView.ScaleType.FitXy);
            mIconRightWrapper.AddView(mIconViewRight, iconRightLayout);

            mIconViewSecondRight = new ImageView(Context);
            mIconViewSecondRight.SetScaleType(ImageView.ScaleType.FitXy);
            // Both right image views share this one RelativeLayout.LayoutParams instance, so a
            // size written to either one applies to both.
            mIconViewSecondRight.LayoutParameters = iconRightLayout;
            IconSecondRightWrapper = new RelativeLayout(Context);
            IconSecondRightWrapper.LayoutParameters = new LayoutParams(width, LayoutParams.MatchParent);
            IconSecondRightWrapper.AddView(mIconViewSecondRight);
            // Only the image view starts hidden; its wrapper keeps its width and stays clickable,
            // and RaiseOnClickSecondRightButton drops clicks while no icon is set.
            mIconViewSecondRight.Visibility = ViewStates.Gone;

            mIconWrapperViewRight = new LinearLayout(Context);
            mIconWrapperViewRight.Id = Resource.Id.autoSizingHeader_rightIconWrapper;
            mIconWrapperViewRight.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
            mIconWrapperViewRight.SetGravity(GravityFlags.Center);
            mIconWrapperViewRight.Orientation = Android.Widget.Orientation.Horizontal;
            mIconWrapperViewRight.AddView(mIconRightWrapper);
            mIconWrapperViewRight.AddView(IconSecondRightWrapper);

            this.mIconRightWrapper.Click += delegate (object sender, EventArgs e)
            {
                RaiseOnClickRightButton();
            };
            this.IconSecondRightWrapper.Click += delegate (object sender, EventArgs e)
            {
                RaiseOnClickSecondRightButton();
            };
            // As with the left wrapper, these parameters replace the LinearLayout ones and pin the
            // right icons to the end edge, centered vertically.
            FrameLayout.LayoutParams iconWrapperLayoutParamsRight = new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            iconWrapperLayoutParamsRight.Gravity = GravityFlags.End | GravityFlags.CenterVertical;
            mContentView.AddView(mIconWrapperViewRight, iconWrapperLayoutParamsRight);

            mTotalWrapper.AddView(mContentView);

            //shadow 
            mShadowView = new View(this.Context);
            // A fixed 5px strip under the content row; UpdateShadow hides it on every call.
            mShadowView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, 5);
            mTotalWrapper.AddView(mShadowView);

            AddView(mTotalWrapper);
        }

        private void ApplyAttributes(IAttributeSet attributes, int defStyle)
        {
            // Values come from the XML attributes, then the defStyle theme attribute, then the
            // W_AutoSizingHeaderWidgetView style; the TypedArray is recycled at the end.
            TypedArray a = Context.ObtainStyledAttributes(attributes, Resource.Styleable.AutoSizingHeaderWidgetView, defStyle,
        Resource.Style.W_AutoSizingHeaderWidgetView);
            // Each assignment goes through the public or private property setter, so titles,
            // drawables, colors and paddings reach the child views and raise their events right
            // away.
            Title = a.GetString(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarTitle);
            Icon = a.GetDrawable(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIcon);
            IconRight = a.GetDrawable(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIconRight);
            // MainBackgroundColor is set before Elevated, so the UpdateShadow call triggered by
            // Elevated can use it for this view's background.
            MainBackgroundColor = a.GetColor(Resource.Styleable.AutoSizingHeaderWidgetView_wMainToolbarBackgroundColor, Color.Transparent);
            IconBackgroundColor = a.GetColor(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIconBackgroundColor, Color.Transparent);
            MaximumIconSize = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMaximumToolbarIconSize, 16);
            MinimumIconSize = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMinimumToolbarIconSize, 16);
            // Dimensions come back in pixels; the fallbacks 450 and 150 are also pixels and are
            // not scaled for density.
            MaximumToolbarHeight = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMaximumToolbarHeight, 450);
            MinimalToolbarHeight = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMinimumToolbarHeight, 150);
            MinimalIconSpacing = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMinimumIconSpacing, 20);
            MaximumIconSpacing = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wMaximumIconSpacing, 100);
            IconSecondRight = a.GetDrawable(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIconSecondRight);
            ToolbarPaddingLeft = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarPaddingLeft, 20);
            ToolbarPaddingRight = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarPaddingRight, 20);

            Elevated = a.GetBoolean(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarElevated, false);
            CompatElevationEnabled = a.GetBoolean(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarCompatElevationEnabled, false);
            CompatShadowColor = a.GetColor(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarCompatShadowColor, 17170446);
            CompatShadowHeight = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarCompatShadowHeight, 5);
            // Read as a plain integer, not converted from a dimension; this class only stores it.
            ToolbarEnlargePoint = a.GetInteger(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarMaximumTrigger, 500);

            MinimumFontSize = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wTitleMinimumFontSize, 40);
            // IconTint is set before IconTintingEnabled, so the tint is applied first and then
            // cleared if the attribute turns tinting off.
            IconTint = a.GetColor(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIconTint, Color.Transparent);
            IconTintingEnabled = a.GetBoolean(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarIconTintingEnabled, true);
            // Setting this raises OnEnabledSettingChanged even during construction, when no
            // handler can yet be attached.
            ResizingEnabled = a.GetBoolean(Resource.Styleable.AutoSizingHeaderWidgetView_wToolbarResizingEnabled, true);

            // A missing attribute yields -1, which leaves the maximum font size to be taken from
            // the title on first layout.
            MaximumFontSize = a.GetDimensionPixelSize(Resource.Styleable.AutoSizingHeaderWidgetView_wTitleMaximumFontSize, -1);
            if (MaximumFontSize > 0)
            {
                mInitialFontSizeConfigured = true;
            }

            a.Recycle();
        }

        private void ApplyInitialScale()
        {
            // Starts the wrapper at 56dp no matter what MinimalToolbarHeight and
            // MaximumToolbarHeight say; resizing begins from this measured height.
            var initialHeight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 56, Resources.DisplayMetrics);
            var width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 48, Resources.DisplayMetrics);

            mTotalWrapper.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, initialHeight);
            // All three icons start at the maximum size, so the first downward ScaleToHeight has
            // the full range down to MinimumIconSize to shrink the left icon.
            mIconView.LayoutParameters.Height = MaximumIconSize;
            mIconView.LayoutParameters.Width = MaximumIconSize;

            mIconViewRight.LayoutParameters.Height = MaximumIconSize;
            mIconViewRight.LayoutParameters.Width = MaximumIconSize;

            mIconViewSecondRight.LayoutParameters.Height = MaximumIconSize;
            mIconViewSecondRight.LayoutParameters.Width = MaximumIconSize;

            mIconWrapperViewRight.LayoutParameters.Height = initialHeight;
            mIconWrapperView.LayoutParameters.Width = width;
            mIconWrapperView.LayoutParameters.Height = initialHeight;
            // A 48dp left padding on the title is the starting point that ResizeTitle moves toward
            // MinimalIconSpacing or MaximumIconSpacing.
            mTitleView.SetPadding(width, 0, width, 0);
            mTitleView.SetSingleLine(true);
            mTitleView.Ellipsize = TextUtils.TruncateAt.End;

            // GlobalLayout fires on every layout pass; the handler stays attached until Dispose,
            // and the mLoadedInitially flag makes all passes after the first do nothing.
            ViewTreeObserver.GlobalLayout += OnInitialLayout;
        }

        private void OnInitialLayout(object sender, EventArgs e)
        {
            if (!mLoadedInitially)
            {
                // TextSize is in pixels, so both font limits and every later SetTextSize call stay
                // in pixel units.
                mMaxFontSize = mInitialFontSizeConfigured ? mMaxFontSize : mTitleView.TextSize;
                mCurrentFontSize = mMaxFontSize;

                if (mInitialFontSizeConfigured)
                {
                    // Only a configured size needs applying; otherwise the title already shows the
                    // size just adopted.
                    mTitleView.SetTextSize(ComplexUnitType.Px, mCurrentFontSize);
                }

                mLoadedInitially = true;
            }
        }

        /*
         * Measurements
         */

        /**
         * Returns the minimum font for the widget title 
         * @return minimum font size 
         */
        public int MinimumFontSize
        {
            // Stored as a float and truncated to int on read.
            get
            {
                return (int)mMinFontSize;
            }
            private set
            {
                mMinFontSize = value;
            }
        }

        /**
         * Returns the maximum font size for the widget title
         * @return maximum font size 
         */
        public int MaximumFontSize
        {
            get
            {
                return (int)mMaxFontSize;
            }
            private set
            {
                mMaxFontSize = value;
            }
        }

        /**
         * Returns the maximum left icon size 
         * @return maximum icon size 
         */
        public int MaximumIconSize
        {
            get
            {
                return mMaximumIconSize;
            }
            // The only public setter among the size limits; a new value only affects later resize
            // steps, not the current icon sizes.
            set
            {
                mMaximumIconSize = value;
            }
        }

        /**
         * Returns the minimum left icon size 
         * @return minimum icon size
         */
        public int MinimumIconSize
        {
            get
            {
                return mMinumumIconSize;
            }
            private set
            {
                mMinumumIconSize = value;
            }
        }

        /**
         * Returns the minimum height to downsize to 
         * @return minimum height
         */
        public int MinimalToolbarHeight
        {
            get
            {
                return mMinimumToolbarHeight;
            }
            private set
            {
                mMinimumToolbarHeight = value;
            }
        }

        /**
         * Returns the maximum height to enlarge to 
         * @return maximum height
         */
        public int MaximumToolbarHeight
        {
            get
            {
                return mMaximumToolbarHeight;
            }
            private set
            {
                mMaximumToolbarHeight = value;
            }
        }

        /**
         * Returns the maximum title spacing to the left icon 
         * @return maximum spacing
         */
        public int MaximumIconSpacing
        {
            get
            {
                return mMaximumIconSpacing;
            }
            private set
            {
                mMaximumIconSpacing = value;
            }
        }

        /**
         * Returns the minimum title spacing to the left icon 
         * @return minimum spacing
         */
        public int MinimalIconSpacing
        {
            get
            {
                return mMinimalIconSpacing;
            }
            private set
            {
                mMinimalIconSpacing = value;
            }
        }

        /**
         * Returns the current compat elevation height 
         * @return elevation height
         */
        public int CompatShadowHeight
        {
            get
            {
                return mCompatShadowHeight;
            }
            // Stores the value and refreshes the shadow through UpdateShadow.
            set
            {
                mCompatShadowHeight = value;
                UpdateShadow();
            }
        }

        /**
         * Returns the resizing enabled state 
         * @return enabled state
         */
        public bool ResizingEnabled
        {
            get
            {
                return mResizingEnabled;
            }
            // Raises OnEnabledSettingChanged on every assignment, even when the value does not
            // change; OnScrollerViewScrolled reads the field to decide whether to resize.
            set
            {
                mResizingEnabled = value;
                RaiseEnabledStateChanged(value);
            }
        }

        /**
         * Returns the current title 
         * @return title
         */
        public string Title
        {
            get
            {
                return mToolbarTitle;
            }
            set
            {
                mToolbarTitle = value;
                // The title view and the stored title are updated before TitleChanged fires, so
                // handlers see the new text in both places.
                mTitleView.Text = value;
                RaiseTitleChanged(value);
            }
        }

        /**
         * Returns the current left icon
         * @return drawable icon
         */
        public Drawable Icon
        {
            get
            {
                return mToolbarIcon;
            }
            set
            {
                // Like the other icon setters, this ends in RaiseIconChanged, which also refreshes
                // the right icon wrapper's visibility.
                mToolbarIcon = value;
                mIconView.SetImageDrawable(value);
                RaiseIconChanged();
            }
        }

        public Drawable IconRight
        {
            get
            {
                return mToolbarIconRight;
            }
            set
            {
                mToolbarIconRight = value;
                mIconViewRight.SetImageDrawable(value);
                RaiseIconChanged();
            }
        }

        public Drawable IconSecondRight
        {
            get
            {
                return mToolbarIconSecondRight;
            }
            set
            {
                mToolbarIconSecondRight = value;
                // Shows the image only when a drawable is present; the surrounding wrapper's
                // visibility is not touched.
                mIconViewSecondRight.Visibility = value != null ? ViewStates.Visible : ViewStates.Gone;
                mIconViewSecondRight.SetImageDrawable(value);
                RaiseIconChanged();
            }
        }

        /**
         * Returns the toolbar main background color
         * @return main background color
         */
        public Color MainBackgroundColor
        {
            get
            {
                return mMainBackgroundColor;
            }
            set
            {
                mMainBackgroundColor = value;
                // Colors only the content row; this view's own background changes only inside
                // UpdateShadow.
                mContentView.SetBackgroundColor(value);
            }
        }

        /**
         * Returns the toolbar icon background color 
         * @return icon background color
         */
        public Color IconBackgroundColor
        {
            get
            {
                return mIconBackgroundColor;
            }
            set
            {
                mIconBackgroundColor = value;
                // Both icon areas share one background color.
                mIconWrapperView.SetBackgroundColor(value);
                mIconWrapperViewRight.SetBackgroundColor(value);
            }
        }

        /**
         * Returns the toolbar title text color 
         * @return text color
         */
        public Color TitleTextColor
        {
            get
            {
                return mTitleTextColor;
            }
            set
            {
                mTitleTextColor = value;
                mTitleView.SetTextColor(value);
            }
        }

        /**
         * Returns the elevated state 
         * @return compat elevated state
         */
        public bool Elevated
        {
            get
            {
                return mIsElevated;
            }
            set
            {
                mIsElevated = value;
                UpdateShadow();
            }
        }

        /**
         * Returns the compat shadow color 
         * @return shadow color
         */
        public Color CompatShadowColor
        {
            get
            {
                return mCompatShadowColor;
            }
            set
            {
                mCompatShadowColor = value;
                UpdateShadow();
            }
        }

        /**
         * Returns the current compat elevation status 
         * @return state
         */
        public bool CompatElevationEnabled
        {
            get
            {
                return mCompatElevationEnabled;
            }
            set
            {
                mCompatElevationEnabled = value;
                UpdateShadow();
            }
        }

        /**
         * Returns the left padding to apply to left icon and title
         * @return toolbar left padding
         */
        public int ToolbarPaddingLeft
        {
            get
            {
                return mToolbarPaddingLeft;
            }
            set
            {
                mToolbarPaddingLeft = value;
                // Keeps the other three paddings and changes only the left one;
                // ToolbarPaddingRight does the same for the right edge.
                mContentView.SetPadding(value, mContentView.PaddingTop, mContentView.PaddingRight, mContentView.PaddingBottom);
            }
        }

        /**
         * Returns the right padding to apply to icons and title
         * @return toolbar right padding
         */
        public int ToolbarPaddingRight
        {
            get
            {
                return mToolbarPaddingRight;
            }
            set
            {
                mToolbarPaddingRight = value;
                mContentView.SetPadding(mContentView.PaddingLeft, mContentView.PaddingTop, value, mContentView.PaddingBottom);
            }
        }

        /**
         * Returns the enlarging point for the toolbar in pixels
         * @return enlarge point
         */
        public int ToolbarEnlargePoint
        {
            get
            {
                return mToolbarEnlargingPoint;
            }
            private set
            {
                mToolbarEnlargingPoint = value;
            }
        }

        /**
         * Return the toolbar icon tint color
         * @return icon tint color
         */
        public Color IconTint
        {
            get
            {
                return mToolbarIconTintColor;
            }
            set
            {
                mToolbarIconTintColor = value;
                // With tinting off, the color is only stored; enabling tinting later applies it
                // through IconTintingEnabled.
                if (mToolbarIconTintingEnabled)
                {
                    mIconView.SetColorFilter(value);
                    mIconViewRight.SetColorFilter(value);
                    mIconViewSecondRight.SetColorFilter(value);
                }
            }
        }

        /**
         * Returns the current tinting state on the icon 
         * @return tinting state 
         */
        public bool IconTintingEnabled
        {
            get
            {
                return mToolbarIconTintingEnabled;
            }
            set
            {
                // Only a real change does anything, so assigning the current value neither touches
                // the filters nor raises IconTintEnabledStateChanged.
                if (value != mToolbarIconTintingEnabled)
                {
                    mToolbarIconTintingEnabled = value;

                    if (value)
                    {
                        mIconView.SetColorFilter(IconTint);
                        mIconViewRight.SetColorFilter(IconTint);
                        mIconViewSecondRight.SetColorFilter(IconTint);
                    }
                    else
                    {
                        mIconView.ClearColorFilter();
                        mIconViewRight.ClearColorFilter();
                        mIconViewSecondRight.ClearColorFilter();
                    }

                    RaiseTintEnabledChanged();
                }
            }
        }

        /**
         * Returns the title gravity (center, left, right, etc.)
         * @return title gravity
         */
        public GravityFlags TitleViewGravity
        {
            get
            {
                return mTitleView.Gravity;
            }
            set
            {
                mTitleView.Gravity = value;
            }
        }

        /**
         * Returns the full wrapper view (toolbar)
         * @return general wrapper
         */
        public LinearLayout Wrapper
        {
            get
            {
                return mTotalWrapper;
            }
        }

        /**
         * Returns the left icon button 
         * @return left icon button
         */
        public LinearLayout LeftIconButton
        {
            get
            {
                return mIconWrapperView;
            }
        }

        /**
         * Returns the right icon button 
         * @return right icon button
         */
        public LinearLayout RightIconButtonsWrapper
        {
            get
            {
                return mIconWrapperViewRight;
            }
        }

        /*
         * Elevation and shadow management
         */

        private void UpdateShadow()
        {
            // Elevated alone decides the depth: 15 when elevated, 0 otherwise. An elevated header
            // also takes MainBackgroundColor as its own background, while a flat one is
            // transparent.
            Elevation = Elevated ? 15f : 0f;
            SetBackgroundColor(Elevated ? MainBackgroundColor : Android.Graphics.Color.Transparent);
            // The shadow strip is hidden on every call, whatever the compat flags, color or height
            // are.
            mShadowView.Visibility = ViewStates.Gone;
        }

        /*
         * Scroller and measurement changes 
         */
        public View ScrollerView
        {
            get
            {
                return mScrollingView;
            }
            set
            {
                // Detaches from the previous scroller first, so an old view stops driving this
                // header once it is replaced or cleared with null.
                if (mScrollingView != null)
                {
                    CleanupScrollListeners(mScrollingView);
                }

                mScrollingView = value;

                if (mScrollingView != null)
                {
                    SetupScrollerView(mScrollingView);
                }
            }
        }

        private void CleanupScrollListeners(View view)
        {
            // Uses the listener obtained in SetupScrollerView for this same view, so it only works
            // on a view that went through setup.
            mScrollListener.Scrolled -= OnScrollerViewScrolled;
            view.LayoutChange -= OnScrollerViewLayoutChanged;
            AutoSizingHeaderWidget.ScrollListenerFactory.ReleaseScrollPublisingScrollListeners(view);
        }

        private void SetupScrollerView(View view)
        {
            // The factory hands back the listener through the out parameter; it is kept in
            // mScrollListener for later detaching and for layout-change notices.
            AutoSizingHeaderWidget.ScrollListenerFactory.ConnectScrollPublishingScrollListener(view, out mScrollListener);
            mScrollListener.Scrolled += OnScrollerViewScrolled;
            view.LayoutChange += OnScrollerViewLayoutChanged;
        }

        private void OnScrollerViewScrolled(object sender, AutoSizingHeaderWidget.ScrollStateEventArgs args)
        {
            // While resizing is disabled, scroll events are dropped but the listeners stay
            // attached, so turning it back on needs no new setup.
            if (mResizingEnabled)
            {
                mResizer.ApplySizeForScrollEvent(args);
            }
        }

        private void OnScrollerViewLayoutChanged(object sender, LayoutChangeEventArgs args)
        {
            // When the scroller's bounds change, the listener is told that its scroll port
            // changed.
            if (mScrollListener != null)
            {
                mScrollListener.ScrollPortChanged();
            }
        }
        /// <summary>
        /// Icon and title are resized first because both compare newHeight with the wrapper's last
        /// measured height. The new height takes effect only after the layout pass requested here.
        /// </summary>
        public void ScaleToHeight(int newHeight)
        {
            ResizeIcon(newHeight);
            ResizeTitle(newHeight);

            mTotalWrapper.LayoutParameters.Height = newHeight;
            RequestLayout();
        }

        private void ResizeIcon(int newWrapperHeight)
        {
            // When newWrapperHeight equals the measured height, both flags are false and the icon
            // keeps its size.
            var isScalingDown = newWrapperHeight < mTotalWrapper.MeasuredHeight;
            var isScalingUp = newWrapperHeight > mTotalWrapper.MeasuredHeight;
            int heightDifference = isScalingUp
             ? newWrapperHeight - mTotalWrapper.MeasuredHeight
             : mTotalWrapper.MeasuredHeight - newWrapperHeight;

            // The icon grows one pixel per pixel of added height, up to the maximum. With a 40px
            // icon, a 48px maximum and growth from 300 to 320, 20 >= 8 gives 48; growth of 5 gives
            // 45.
            if (isScalingUp && mIconView.MeasuredWidth < MaximumIconSize)
            {
                int scaleableArea = MaximumIconSize - mIconView.MeasuredWidth;
                int scaleToDimens = heightDifference >= scaleableArea
                                  ? MaximumIconSize
                                  : mIconView.MeasuredWidth + heightDifference;

                UpdateIconDimensions(scaleToDimens, scaleToDimens);
            }

            // Shrinking is the mirror case: with a 40px icon, a 24px minimum and a drop from 300
            // to 290, the scalable area is 16 and the new size is 30. Only the left icon is
            // resized here; the right icons keep their size.
            if (isScalingDown && mIconView.MeasuredWidth > MinimumIconSize)
            {
                int scaleableArea = mIconView.MeasuredWidth - MinimumIconSize;
                int scaleToDimens = heightDifference >= scaleableArea
                                  ? MinimumIconSize
                                  : mIconView.MeasuredWidth - heightDifference;

                UpdateIconDimensions(scaleToDimens, scaleToDimens);
            }
        }

        /// <summary>
        /// Takes floats so restored state values can be passed in directly; they are truncated to
        /// int pixels.
        /// </summary>
        private void UpdateIconDimensions(float width, float height)
        {
            mIconView.LayoutParameters.Height = (int)height;
            mIconView.LayoutParameters.Width = (int)width;
            mIconWrapperView.RequestLayout();
        }

        private void ResizeTitle(int newWrapperHeight)
        {
            var isScalingDown = newWrapperHeight < mTotalWrapper.MeasuredHeight;
            var isScalingUp = newWrapperHeight > mTotalWrapper.MeasuredHeight;
            int heightDifference = isScalingUp
                                 ? newWrapperHeight - mTotalWrapper.MeasuredHeight
                                 : mTotalWrapper.MeasuredHeight - newWrapperHeight;

            // The title's left padding follows the same one-pixel-per-pixel rule as the icon,
            // clamped between MinimalIconSpacing and MaximumIconSpacing. Only the left padding
            // changes.
            if (isScalingUp && mTitleView.PaddingLeft < MaximumIconSpacing)
            {
                int scalableArea = MaximumIconSpacing - mTitleView.PaddingLeft;
                int scalableNewPadding = heightDifference >= scalableArea
                                       ? MaximumIconSpacing
                                       : mTitleView.PaddingLeft + heightDifference;

                mTitleView.SetPadding(scalableNewPadding, mTitleView.PaddingTop, mTitleView.PaddingRight, mTitleView.PaddingBottom);
            }

            if (isScalingDown && mTitleView.PaddingLeft > MinimalIconSpacing)
            {
                int scalableArea = mTitleView.PaddingLeft - MinimalIconSpacing;
                int scalableNewPadding = heightDifference >= scalableArea
                                       ? MinimalIconSpacing
                                       : mTitleView.PaddingLeft - heightDifference;

                mTitleView.SetPadding(scalableNewPadding, mTitleView.PaddingTop, mTitleView.PaddingRight, mTitleView.PaddingBottom);
            }

            // Based on the new height - what fraction of the total can we represent?
            double fractionOfTotal = ((double)newWrapperHeight / (MaximumToolbarHeight / 100d)) / 100d;

            // Shrinking multiplies the maximum size by the new height's share of
            // MaximumToolbarHeight, e.g. a 60px maximum at height 300 of 450 becomes 60 * 0.667 =
            // 40px. The result never goes below MinimumFontSize.
            if (isScalingDown && mTitleView.TextSize > MinimumFontSize)
            {
                // The size comes from mMaxFontSize and the height share, not from the current
                // size, so repeated small steps do not compound.
                float scaledNewSize = (float)(mMaxFontSize * fractionOfTotal);
                float newFontSize = scaledNewSize <= mMinFontSize ? MinimumFontSize : scaledNewSize;

                mTitleView.SetTextSize(ComplexUnitType.Px, newFontSize);
                mCurrentFontSize = newFontSize;
            }

            // Growing uses the same maximum size times that share, so a 60px maximum at height
            // 300 of 450 gives 40px, capped at mMaxFontSize and, as when shrinking, never below
            // MinimumFontSize. The size a height gives does not depend on the path taken to
            // reach it.
            if (isScalingUp && mTitleView.TextSize < mMaxFontSize)
            {
                float scaledNewSize = (float)(mMaxFontSize * fractionOfTotal);
                // Applies the minimum first, then the cap at mMaxFontSize on the next line.
                scaledNewSize = scaledNewSize <= mMinFontSize ? MinimumFontSize : scaledNewSize;
                float newFontSize = scaledNewSize >= mMaxFontSize ? mMaxFontSize : scaledNewSize;

                mTitleView.SetTextSize(ComplexUnitType.Px, newFontSize);
                mCurrentFontSize = newFontSize;
            }
        }

        /*
         * Class state
         */

        /**
         * Returns last applied size adjustmend event 
         * @return state 
         */
        public int LastResizedBy
        {
            // Set and read by code outside this class; nothing here interprets the value.
            get
            {
                return mLastResizedBy;
            }
            set
            {
                mLastResizedBy = value;
            }
        }

        /**
         * Returns if the header is maximum 
         * @return maximum state
         */
        public bool IsEnlargedToMaximum
        {
            get
            {
                // Exact pixel equality with the measured height, which changes only after a layout
                // pass.
                return mTotalWrapper.MeasuredHeight == mMaximumToolbarHeight;
            }
        }

        /**
         * Returns if the header is minimum 
         * @return minimum state
         */
        public bool IsDownsizedToMinimum
        {
            get
            {
                // Also an exact match, so a header that stops a pixel above the minimum does not
                // count as downsized.
                return mTotalWrapper.MeasuredHeight == mMinimumToolbarHeight;
            }
        }

        /*
         * Events 
         */

        public event EventHandler IconTintEnabledStateChanged;

        private void RaiseTintEnabledChanged()
        {
            // Raised only by IconTintingEnabled when the value actually changes.
            IconTintEnabledStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /**
         * Icon changed listener 
         *
         * Callback raised when the icon is set.
         */
        public event EventHandler IconChanged;

        private void RaiseIconChanged()
        {
            // Every icon setter ends here, so the right icon wrapper is shown exactly when
            // IconRight holds a drawable.
            if (IconRight == null)
            {
                mIconRightWrapper.Visibility = ViewStates.Gone;
            }
            else
            {

                mIconRightWrapper.Visibility = ViewStates.Visible;
            }

            IconChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<AutoSizingHeaderWidget.ScrollSettingChangedEventArgs> OnEnabledSettingChanged;

        private void RaiseEnabledStateChanged(bool toEnabled)
        {
            // The event carries the new enabled state in a ScrollSettingChangedEventArgs.
            OnEnabledSettingChanged?.Invoke(this, new AutoSizingHeaderWidget.ScrollSettingChangedEventArgs(toEnabled));
        }

        /**
         * Title changed listener
         *
         * Callback raised when the title is set.
         */
        public event EventHandler<ContentsChangedEventArgs> TitleChanged;

        private void RaiseTitleChanged(string newTitle)
        {
            // A new args object is built for each change, carrying the value passed to the Title
            // setter.
            ContentsChangedEventArgs args = new ContentsChangedEventArgs(newTitle);
            TitleChanged?.Invoke(this, args);
        }

        public class ContentsChangedEventArgs : EventArgs
        {
            public ContentsChangedEventArgs(string newTitle)
            {
                NewTitle = newTitle;
            }

            public string NewTitle
            {
                get; set;
            }
        }

        public event EventHandler OnLeftButtonClicked;
        private void RaiseOnClickLeftButton()
        {
            OnLeftButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnRightButtonClicked;
        private void RaiseOnClickRightButton()
        {
            OnRightButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnSecondRightButtonClicked;
        private void RaiseOnClickSecondRightButton()
        {
            // The second right wrapper stays clickable while its icon is hidden, so clicks are
            // only passed on when IconSecondRight is set.
            if (IconSecondRight != null)
            {
                OnSecondRightButtonClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        /*
         * State restoration and disposal 
         */

        protected override IParcelable OnSaveInstanceState()
        {
            // Wraps the base state so the SuperState can be handed back to the base class on
            // restore.
            IParcelable originalParcelable = base.OnSaveInstanceState();
            AutoSizingHeaderWidget.AutoSizingHeaderWidgetState newParcelable = new AutoSizingHeaderWidget.AutoSizingHeaderWidgetState(originalParcelable);

            // Icon size
            newParcelable.IconHeight = mIconView.MeasuredHeight;
            // Stores measured sizes, which are the ones from the last layout pass rather than the
            // requested layout parameters.
            newParcelable.IconWidth = mIconView.MeasuredWidth;

            // Title size (font) 
            newParcelable.TitleTextSize = mTitleView.TextSize;

            // Title padding
            newParcelable.TitlePaddingLeft = mTitleView.PaddingLeft;
            newParcelable.TitlePaddingTop = mTitleView.PaddingTop;
            newParcelable.TitlePaddingRight = mTitleView.PaddingRight;
            newParcelable.TitlePaddingBottom = mTitleView.PaddingBottom;

            return newParcelable;
        }

        protected override void OnRestoreInstanceState(IParcelable state)
        {
            // The cast expects the state object produced by OnSaveInstanceState; only a null state
            // skips the restore.
            var restored = (AutoSizingHeaderWidget.AutoSizingHeaderWidgetState)state;

            if (restored != null)
            {
                // The base class gets its own state back before the header's sizes are reapplied.
                base.OnRestoreInstanceState(restored.SuperState);

                // Icon size 
                UpdateIconDimensions(restored.IconWidth, restored.IconHeight);

                // Title size and padding 
                mCurrentFontSize = restored.TitleTextSize;
                // The restored size also becomes mCurrentFontSize. The font limits are not part of
                // the saved state and come from the attributes and first layout again.
                mTitleView.SetTextSize(ComplexUnitType.Px, restored.TitleTextSize);
                mTitleView.SetPadding((int)restored.TitlePaddingLeft, (int)restored.TitlePaddingTop,
                                      (int)restored.TitlePaddingRight, (int)restored.TitlePaddingBottom);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The GlobalLayout handler and TitleChanged subscribers are released only when
                // disposing is true; the base Dispose runs either way.
                ViewTreeObserver.GlobalLayout -= OnInitialLayout;
                TitleChanged = null;
            }

            base.Dispose(disposing);
        }
    }
}
