/*
 * The menu is not itself a view. It owns a full-screen clickable overlay that holds a panel with a
 * content container above an items container. Setting Items rebuilds the rows: views are moved in
 * as they are, a NavigationItem becomes a styled list item carrying its command, a
 * NavigationCategory becomes a title text, and items of any other type are skipped. IsVisible adds
 * the overlay through ShowInMainActivity at FlyoutMenuDepth, or removes it again.
 * ShouldInterceptMotionEventToShowFlyoutMenu depends only on that visibility.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.Content;
using Android.Views;
using Android.Widget;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.FlyoutMenus;
using MileFen.Core.Enums;
using MileFen.Core.Models.Molecules.FlyoutMenus;
using MileFen.Core.Resources.Styles.FlyoutMenus;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Enums;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListItems;

namespace MileFen.Droid.Source.Molecules.FlyoutMenus
{
    /// <summary>
    /// The main menu that slides over the screen: a content container (filled by the screen)
    /// and one row per entry of Items (a category's title as a header, an item as a list item
    /// whose tap runs its ClickCommand), shown in the current activity while IsVisible.
    /// </summary>
    public class FlyoutMenu : Java.Lang.Object, IFlyoutMenu
    {
        /// <summary>
        /// This one value is used both in the overlay's DepthTag and in the ShowInMainActivity
        /// call, which keeps the two in step.
        /// </summary>
        public const int FlyoutMenuDepth = 90;

        private readonly Context _context;
        private readonly FrameLayout _overlay;
        private readonly Container _panel;
        private readonly Container _contentContainer;
        private readonly Container _itemsContainer;
        private IList<object> _items;
        private bool _isVisible;
        private Color _overlayBackgroundColor;

        public FlyoutMenu(Context context)
        {
            _context = context;
            // Clickable so that touches landing on the overlay are consumed there and do not reach
            // the views beneath it.
            _overlay = new FrameLayout(context)
            {
                Clickable = true,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Tag = new DepthTag("FlyoutMenu", FlyoutMenuDepth)
            };
            _panel = new Container(context) { Padding = 20, Spacing = 20, BackgroundColor = MileFen.Core.Resources.OpcoColors.SolneriaColors.BrandTertiary };
            _contentContainer = new Container(context) { Padding = 0 };
            _itemsContainer = new Container(context) { Padding = 0, Spacing = 0 };
            _panel.AddView(_contentContainer);
            _panel.AddView(_itemsContainer);
            // The panel fills the whole overlay.
            _overlay.AddView(_panel, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public IContainer ContentContainer => _contentContainer;

        public RgnColor BackgroundColor { get => _panel.BackgroundColor; set => _panel.BackgroundColor = value; }

        public Color OverlayBackgroundColor
        {
            get => _overlayBackgroundColor;
            set
            {
                _overlayBackgroundColor = value;
                // The color is converted with ToAndroidColor for the overlay, and also kept in a
                // field so the getter returns the value as it was given.
                _overlay.SetBackgroundColor(value.ToAndroidColor());
            }
        }

        public bool ResetScrollPositionAfterHideAnimationCompleted { get; set; }

        public IList<object> Items
        {
            get => _items;
            set
            {
                _items = value;
                // Old rows are removed before the null check, so null leaves the menu without
                // items.
                _itemsContainer.RemoveAllViews();
                if (value == null) return;
                foreach (var item in value)
                {
                    // Views are checked first, so an item that is both a view and one of the model
                    // types is added as a view.
                    if (item is View view)
                    {
                        // The view is detached from any earlier parent before it is added here.
                        view.RemoveViewFromParent();
                        _itemsContainer.AddView(view);
                    }
                    else if (item is NavigationItem navigationItem)
                    {
                        _itemsContainer.AddView(new NavigationalListItem(_context)
                        {
                            Text = navigationItem.Title,
                            LeftImageResource = navigationItem.LeftImageResource,
                            RightImageResource = navigationItem.RightImageResource,
                            TextColor = FlyoutMenuStyles.NavigationItemStyle.NavigationItemTextColor,
                            LeftImageTintColor = FlyoutMenuStyles.NavigationItemStyle.NavigationItemLeftIconColor,
                            RightImageTintColor = FlyoutMenuStyles.NavigationItemStyle.NavigationItemRightIconColor,
                            ClickCommand = navigationItem.ClickCommand
                        });
                    }
                    else if (item is NavigationCategory category)
                    {
                        _itemsContainer.AddView(new TitleXSTextField(_context) { Text = category.Title, TextTintColor = FlyoutMenuStyles.NavigationCategoryStyle.NavigationCategoryTextColor });
                    }
                }
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // An unchanged value does nothing, so the overlay is never added twice or removed
                // when it is not shown.
                if (_isVisible == value) return;
                _isVisible = value;
                if (value) _overlay.ShowInMainActivity(FlyoutMenuDepth);
                else _overlay.RemoveFromMainActivity();
            }
        }

        /// <summary>
        /// True when the menu is hidden, so the touch may go on to the screen (which can open the
        /// menu); while the menu shows it takes the touch itself.
        /// </summary>
        public bool ShouldInterceptMotionEventToShowFlyoutMenu(MotionEvent ev) => !_isVisible;
    }
}
