/*
 * Builds a horizontal row of MenuBarItemView buttons from a list of MenuBarItem models. It is the
 * single point for activation, badge updates and click forwarding. Assigning MenuBarItems rebuilds
 * the row: old buttons are unsubscribed, the previous inner layout is removed, and one button per
 * model is created and sized to an equal share of the screen width. SetActiveItem and
 * UpdateBadgeCount find buttons by ButtonType, and clicks from any button are re-raised as
 * MenuItemClick. The bar background comes from styled attributes and may be a drawable or a plain
 * color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using MeltaVo.Core.ViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Extensions;
using MeltaVo.Droid.Source.Navigation.MenuBar;

namespace MeltaVo.Droid.Source.Navigation
{
    public class MenuBarView : LinearLayout
    {
        private Drawable mBarBackground;
        /// <summary>
        /// Buttons created by the last BuildView, in model order. Null until MenuBarItems is first
        /// assigned a non-null list.
        /// </summary>
        private List<MenuBarItemView> Buttons;
        private List<MenuBarItem> mMenuBarItems;

        #region Constructor

        /// <summary>
        /// Wraps an existing Java instance. No styled attributes are applied on this path.
        /// </summary>
        public MenuBarView(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public MenuBarView(Context context) : this(context, (IAttributeSet)null) { }

        public MenuBarView(Context context, IAttributeSet attributes) : this(context, attributes, Resource.Attribute.menuBarStyle) { }

        public MenuBarView(Context context, IAttributeSet attributes, int styleDefinitionAttr) : base(context, attributes, styleDefinitionAttr)
        {
            ApplyAttributes(context, attributes, styleDefinitionAttr);
        }

        private void ApplyAttributes(Context context, IAttributeSet attributes, int styleDefinition)
        {
            var styleAttrs = context.ObtainStyledAttributes(attributes, Resource.Styleable.MenuBar, styleDefinition, Resource.Style.MenuBar);

            // Accepts either a drawable or color reference or a literal color for the bar
            // background, the same way the item view handles its active background.
            var value = styleAttrs.PeekValue(Resource.Styleable.MenuBar_itemBackgroundColor);
            if (value != null)
            {
                if (value.Type == DataType.Reference || value.Type == DataType.String)
                {
                    var drawable = styleAttrs.GetDrawable(Resource.Styleable.MenuBar_itemBackgroundColor);
                    if (drawable != null)
                    {
                        BarBackground = drawable;
                    }
                }
                else if (value.Type >= DataType.IntColorArgb8 && value.Type <= DataType.IntColorRgb4)
                {
                    var color = styleAttrs.GetColor(Resource.Styleable.MenuBar_itemBackgroundColor, (int)Color.Transparent);
                    SetBarBackgroundColor(color);
                }
            }
            styleAttrs.Recycle();
        }
        #endregion

        #region private functions
        private void BuildView(List<MenuBarItem> items)
        {
            // A null list leaves the current row and buttons as they are.
            if (items != null)
            {
                if (Buttons != null)
                {
                    foreach (var oldButton in Buttons)
                    {
                        // Old buttons are unsubscribed so they stop forwarding clicks into this
                        // bar once replaced.
                        oldButton.ItemClicked -= OnItemClicked;
                    }
                }
                // The inner row is found by its fixed id, so only the row built earlier is removed
                // and other children of this view stay.
                var oldLayout = FindViewById(Resource.Id.menuBar_linearLayout);
                if (oldLayout != null)
                {
                    RemoveView(oldLayout);
                }
                var linearLayout = new LinearLayout(Context)
                {
                    Id = Resource.Id.menuBar_linearLayout,
                    Orientation = Orientation.Horizontal,
                    LayoutParameters = new LayoutParams( LayoutParams.MatchParent, LayoutParams.WrapContent) 
                };
                Buttons = new List<MenuBarItemView>();
                foreach (var item in items)
                {
                    // Fav items get alternate styling. Every other type uses the normal style.
                    var tabView = new MenuBarItemView(Context)
                    {
                        LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                        IconName = item.IconName,
                        ButtonType = item.MenuBarType,
                        ClickCommand = item.ClickCommand,
                        IsAlternateItem = item.MenuBarType == MenuBarItemType.Fav,
                    };
                    tabView.ItemClicked += OnItemClicked;
                    // Each button gets an equal share of the screen width, capped by its
                    // MaxItemSize. With 4 items on a 1080-pixel screen that is 1080/4+1 = 271
                    // pixels.
                    tabView.ScreenWidthProportion = items.Count;
                    Buttons.Add(tabView);
                    linearLayout.AddView(tabView);
                }
                // An empty list still replaces the old row, with an empty one.
                this.AddView(linearLayout);
            }
        }
        #endregion

        #region Public
        public List<MenuBarItem> MenuBarItems
        {
            get { return mMenuBarItems; }
            set
            {
                mMenuBarItems = value;
                BuildView(value);
            }
        }

        public Drawable BarBackground
        {
            get { return mBarBackground; }
            set
            {
                mBarBackground = value;
                this.SetBackground(value);
            }
        }

        public void SetBarBackgroundColor(Color color)
	    {
	        BarBackground = CreateColorDrawable(color);
	    }

	    protected Drawable CreateColorDrawable(Color color)
	    {
	        return new ColorDrawable(color);
	    }

	    public void SetActiveItem(MenuBarItemType item)
	    {
	        // Clears every state first, so at most one button is active. Only the first button of
	        // the given type is activated; if none matches, all stay inactive.
	        SetAllItemsInactive();
	        var active = Buttons?.FirstOrDefault((x) => x.ButtonType == item);
	        if(active != null) active.IsActiveItem = true;
	    }

	    public void SetAllItemsInactive()
	    {
	        if (Buttons == null) return;
	        foreach (var item in Buttons)
	        {
	            item.IsActiveItem = false;
	        }
	    }

        #endregion

        #region Badge Count
	    public void UpdateBadgeCount(int badgeCount)
	    {
	        if (Buttons == null) return;
	        // Only the first Inbox button receives the count. The call does nothing before buttons
	        // exist or when no Inbox item is present.
	        var favView = Buttons.FirstOrDefault(x => x.ButtonType == MenuBarItemType.Inbox);

	        if (favView != null)
	        {
                favView.BadgeCount = badgeCount;

            }
	    }
        #endregion

        #region Events
        public event EventHandler<MenuItemClickedEventArgs> MenuItemClick;
        private void OnItemClicked(object sender, MenuItemClickedEventArgs args)
        {
            // Re-raised with this bar as sender. args.ClickedItem still names the item view that
            // was tapped.
            MenuItemClick?.Invoke(this, args);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Repeats BuildView's unsubscribe so the buttons' events no longer hold references to
            // this bar.
            if (disposing && Buttons != null)
            {
                foreach (var button in Buttons)
                {
                    button.ItemClicked -= OnItemClicked;
                }
            }
            base.Dispose(disposing);
        }
    }
}
