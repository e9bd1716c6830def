/*
 * Draws one menu bar button, made of an inflated icon, title and badge, and restyles it across
 * three visual states: normal, alternate and active. Each style setter stores its value and
 * repaints only if its state is the one currently shown. Toggling IsAlternateItem or IsActiveItem
 * reapplies the matching colors and background. The width is the screen width divided by
 * ScreenWidthProportion, capped at MaxItemSize. A tap runs ClickCommand and raises ItemClicked,
 * except while the item is active. Styled attributes seed most style properties during
 * construction, so the child views must be found before any setter runs.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Commands;
using MeltaVo.Core.ViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Navigation.MenuBar;

namespace MeltaVo.Droid.Source.Navigation
{
    public class MenuBarItemView : RelativeLayout
    {
        /// <summary>
        /// Root of the inflated layout. It, not this outer view, receives the background, the width
        /// parameters and the click handler.
        /// </summary>
        private RelativeLayout view;
        private SmallTextView mTitleView;
        private ImageView mIconView;
        private LinearLayout mBadgeWrapper;
        private BadgeView mBadgeView;

        private int mMaxItemSize;
        /// <summary>
        /// Divisor for the screen width in SetMenuItemMaxSize. It starts at 1, so sizing during
        /// construction uses the full width.
        /// </summary>
        private int mScreenWidthProportion = 1;

        private Drawable mItemBackgroundDrawable;
        private Color mForegroundColor;
        private Drawable mIcon;
        private string mTitle;
        private string mIconName;

        private bool mIsAlternateBackground = false;
        private Color mAlternateForegroundColor;
        private Drawable mAlternateBackgroundDrawable;

        private bool mIsActive = false;
        private Color mActiveForegroundColor;
        private Drawable mActiveBackgroundDrawable;
        private int mBadgeCount = 0;
        
        /// <summary>
        /// Used when the runtime wraps an existing Java instance. No inflation happens here, so the
        /// child view fields stay unset on this path.
        /// </summary>
        public MenuBarItemView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public MenuBarItemView(Context context) : this(context, (IAttributeSet)null) { }

        /// <summary>
        /// Falls back to the theme's menuBarItemStyle attribute, so a themed default applies when
        /// no style is given.
        /// </summary>
        public MenuBarItemView(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.menuBarItemStyle) { }

        public MenuBarItemView(Context context, IAttributeSet attributes, int styleDefinitionAttr) : base(context, attributes, styleDefinitionAttr)
        {
            InitiateViews(context, attributes, styleDefinitionAttr);
        }

        private void InitiateViews(Context context, IAttributeSet attributes, int styleDef)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // Inflates with this view as parent, so the layout's children become children of this
            // item and FindViewById below can reach them.
            inflater.Inflate(Resource.Layout.menu_bar_item_layout, this);

            view = (RelativeLayout)FindViewById(Resource.Id.mbi_view);
            mTitleView = (SmallTextView)FindViewById(Resource.Id.mbi_title);
            mIconView = (ImageView)FindViewById(Resource.Id.mbi_icon);
            mBadgeWrapper = FindViewById<LinearLayout>(Resource.Id.mbi_badgeWrapper);
            mBadgeView = FindViewById<BadgeView>(Resource.Id.mbi_badge);

            view.Clickable = true;
            // Looks values up in the XML attributes, then the theme style named by styleDef. The
            // MenuBarItem style resource is used only when styleDef yields nothing.
            var styledAttrs = context.ObtainStyledAttributes(attributes, Resource.Styleable.MenuBarItem, styleDef, Resource.Style.MenuBarItem);

            // The default of 100 is in pixels. The setter immediately sizes the view, using a
            // proportion of 1 at this point.
            MaxItemSize = styledAttrs.GetDimensionPixelSize(Resource.Styleable.MenuBarItem_maxItemSize, 100);
            Title = styledAttrs.GetString(Resource.Styleable.MenuBarItem_itemTitle);
            Icon = styledAttrs.GetDrawable(Resource.Styleable.MenuBarItem_itemIcon);
            ForeGroundColor = styledAttrs.GetColor(Resource.Styleable.MenuBarItem_itemForegroundColor, (int)Color.DarkSlateGray);
            BackgroundDrawable = styledAttrs.GetDrawable(Resource.Styleable.MenuBarItem_itemBackground);

            // Alternate values are stored before IsAlternateItem is set, so setting the flag finds
            // them ready to apply.
            AlternateBackgroundDrawable = styledAttrs.GetDrawable(Resource.Styleable.MenuBarItem_itemAlternateBackgroundDrawable);
            AlternateForegroundColor = styledAttrs.GetColor(Resource.Styleable.MenuBarItem_itemAlternateForegroundColor, (int)Color.White);
            IsAlternateItem = styledAttrs.GetBoolean(Resource.Styleable.MenuBarItem_itemIsAlternateItem, false);

            IsActiveItem = styledAttrs.GetBoolean(Resource.Styleable.MenuBarItem_itemIsActiveItem, false);
            // This setter repaints the foreground for whichever state holds, so setting
            // IsActiveItem on the line above does not decide the final color.
            ActiveForegroundColor = styledAttrs.GetColor(Resource.Styleable.MenuBarItem_itemActiveForegroundColor, (int)Color.Black);

            // PeekValue shows whether the attribute holds a reference or string (a drawable or
            // color resource) or a literal color, since each needs a different getter.
            var value = styledAttrs.PeekValue(Resource.Styleable.MenuBarItem_itemActiveBackgroundColor);
            if (value != null)
            {
                if (value.Type == DataType.Reference || value.Type == DataType.String)
                {
                    var drawable = styledAttrs.GetDrawable(Resource.Styleable.MenuBarItem_itemActiveBackgroundColor);
                    if (drawable != null) 
                    {
                        ActiveBackground = drawable;
                    }
                }
                else if (value.Type >= DataType.IntColorArgb8 && value.Type <= DataType.IntColorRgb4)
                {
                    // This type range covers the literal color formats. The color is wrapped in a
                    // ColorDrawable by SetActiveBackgroundColor.
                    var color = styledAttrs.GetColor(Resource.Styleable.MenuBarItem_itemActiveBackgroundColor, (int)Color.Transparent);
                    SetActiveBackgroundColor(color);
                }
            }
            // Releases the attribute array. No styled values are read after this.
            styledAttrs.Recycle();
            // Clicks are taken from the inner root view, which was made clickable above.
            view.Click += OnViewClick;
        }

        #region Properties
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                mTitleView.Text = value;
            }
        }

        /// <summary>
        /// Identifies the item to MenuBarView for activation and badge lookups, and is copied into
        /// title-changed event data.
        /// </summary>
        public MenuBarItemType ButtonType { get; set; }
        public IMvxCommand ClickCommand { get; set; }

        public int ScreenWidthProportion
        {
            get { return mScreenWidthProportion; }
            set
            {
                // Zero or negative values are ignored, so the width division in SetMenuItemMaxSize
                // never divides by zero.
                if (value > 0)
                {
                    mScreenWidthProportion = value;
                    SetMenuItemMaxSize();
                }
            }
        }

        public Drawable Icon
        {
            get { return mIcon; }
            set
            {
                mIcon = value;
                mIconView.SetImageDrawable(value);
            }
        }

        public string IconName
        {
            get { return mIconName; }
            set
            {
                mIconName = value;
                // Resolves the icon by resource name through an extension. The Icon property is
                // not updated on this path.
                mIconView.SetDrawableByName(Context, mIconName);
            }
        }

        public int BadgeCount
        {
            get { return mBadgeCount; }
            set
            {
                mBadgeCount = value;
                UpdateBadge();
            }
        }

        public int MaxItemSize
        {
            get { return mMaxItemSize; }
            set
            {
                mMaxItemSize = value;
                SetMenuItemMaxSize();
            }
        }

        public Drawable BackgroundDrawable
        {
            get { return mItemBackgroundDrawable; }
            set
            {
                mItemBackgroundDrawable = value;
                // The value is always stored but only painted when alternate mode is off.
                // Otherwise it is picked up when IsAlternateItem becomes false.
                if (!IsAlternateItem)
                {
                    ReloadBackgroundDrawable(value);
                }
            }
        }

        public Color ForeGroundColor
        {
            get { return mForegroundColor; }
            set
            {
                mForegroundColor = value;
                if (!IsAlternateItem)
                {
                    UpdateForeGroundColor(value);
                }
            }
        }

        public bool IsAlternateItem
        {
            get { return mIsAlternateBackground; }
            set
            {
                mIsAlternateBackground = value;
                // Reapplies both the background and the foreground for the chosen mode.
                ReloadItemForState(value);
            }
        }

        public Color AlternateForegroundColor
        {
            get { return mAlternateForegroundColor; }
            set
            {
                mAlternateForegroundColor = value;
                if (IsAlternateItem)
                {
                    UpdateForeGroundColor(value);
                }
            }
        }

        public Drawable AlternateBackgroundDrawable
        {
            get { return mAlternateBackgroundDrawable; }
            set
            {
                mAlternateBackgroundDrawable = value;
                if (IsAlternateItem)
                {
                    ReloadBackgroundDrawable(value);
                }
            }
        }

        public bool IsActiveItem
        {
            get { return mIsActive; }
            set
            {
                mIsActive = value;
                // Active styling overrides both modes, and clearing it falls back to the alternate
                // or normal pair. For example, a Fav item (alternate) that becomes inactive gets
                // AlternateForegroundColor and AlternateBackgroundDrawable back.
                if (value)
                {
                    UpdateForeGroundColor(ActiveForegroundColor);
                    ReloadBackgroundDrawable(ActiveBackground);
                }
                else
                {
                    UpdateForeGroundColor(IsAlternateItem ? AlternateForegroundColor : ForeGroundColor);
                    ReloadBackgroundDrawable(IsAlternateItem ? AlternateBackgroundDrawable : BackgroundDrawable);
                }
            }
        }

        public Color ActiveForegroundColor
        {
            get { return mActiveForegroundColor; }
            set
            {
                mActiveForegroundColor = value;
                if (IsActiveItem)
                {
                    UpdateForeGroundColor(value);
                }
                else
                {
                    UpdateForeGroundColor(IsAlternateItem ? AlternateForegroundColor : ForeGroundColor);
                }
            }
        }

        public Drawable ActiveBackground
        {
            get { return mActiveBackgroundDrawable; }
            set
            {
                mActiveBackgroundDrawable = value;
                if (IsActiveItem)
                {
                    ReloadBackgroundDrawable(value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Lets a plain color serve as the active background by wrapping it in a ColorDrawable.
        /// </summary>
        public void SetActiveBackgroundColor(Color color)
	    {
	        ActiveBackground = CreateColorDrawable(color);
	    }

	    protected Drawable CreateColorDrawable(Color color)
	    {
	        return new ColorDrawable(color);
	    }

	    private void ReloadItemForState(bool isAlternate)
	    {
	        ReloadBackgroundDrawable(IsAlternateItem ? AlternateBackgroundDrawable : BackgroundDrawable);
	        UpdateForeGroundColor(IsAlternateItem ? AlternateForegroundColor : ForeGroundColor);
	    }

	    private void ReloadBackgroundDrawable(Drawable background)
	    {
	        // The background goes on the inner root view, so this outer view's own background is
	        // untouched.
	        view.SetBackground(background);
            this.Invalidate();
	    }

	    private void UpdateForeGroundColor(Color color)
	    {
	        mTitleView.SetTextColor(color);
	        // The color filter tints the icon with the same color as the title, keeping both in
	        // step for each state.
	        mIconView.SetColorFilter(color);
            this.Invalidate();
	    }

	    private void UpdateBadge()
	    {
	        // Counts above 9 show as "9+": 12 shows "9+" and 3 shows "3". A count of zero or below
	        // hides the whole wrapper instead.
	        mBadgeView.Text = BadgeCount > 9 ? "9+" : BadgeCount.ToString();
	        mBadgeWrapper.Visibility = BadgeCount > 0 ? ViewStates.Visible : ViewStates.Gone;
	        // Redrawing and relayout let the badge resize when the text length changes, for
	        // example from "3" to "9+".
	        mBadgeView.PostInvalidate();
	        mBadgeView.RequestLayout();
	    }

	    private void SetMenuItemMaxSize()
	    {
	        var metrics = Resources.DisplayMetrics;
	        var width = metrics.WidthPixels;
	        // Integer division plus one pixel. On a 1080-pixel-wide screen with 5 items this is
	        // 1080/5+1 = 217. With MaxItemSize 200 the item gets 200 pixels; with 300 it gets 217.
	        var proportionalViewSize = (width / ScreenWidthProportion) + 1;

	        if (proportionalViewSize > mMaxItemSize)
	        {
	            // The height stays WrapContent. Only the width is constrained.
	            view.LayoutParameters = new LayoutParams(MaxItemSize, LayoutParams.WrapContent);
	        }
	        else
	        {
	            view.LayoutParameters = new LayoutParams(proportionalViewSize, LayoutParams.WrapContent);
	        }
            this.RequestLayout();
	    }

        #region Events
        public event EventHandler<MenuItemClickedEventArgs> ItemClicked;
	    private void RaiseItemClicked()
	    {
	        var args = new MenuItemClickedEventArgs(this);
	        ItemClicked?.Invoke(this, args);
	    }

        public event EventHandler<ItemTitleChangedEventArgs> OptionTitleChanged;
	    private void RaiseOptionTitleChanged(string previousTitle, string newTitle)
	    {
	        if (OptionTitleChanged != null)
	        {
	            // Uses ButtonType so listeners know which item's title changed.
	            var args = new ItemTitleChangedEventArgs(ButtonType, previousTitle, newTitle);
	            OptionTitleChanged(this, args);
	        }
	    }
        #endregion
        
        void OnViewClick(object sender, EventArgs e)
        {
            // An item that is already active ignores taps, so tapping the current tab again runs
            // no command and raises no event.
            if (!IsActiveItem)
            {
                // The command executes before ItemClicked listeners are notified.
                ClickCommand?.Execute();
                RaiseItemClicked();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the click handler from the inner view on explicit disposal.
                this.view.Click -= OnViewClick;
            }
            base.Dispose(disposing);
        }
    }
}
