/*
 * Puts a list item (a left image and a text) into the single-button sheet, second among the
 * sheet's children. Its image resource, image tint, text and text colour are pass-through
 * properties that read and write the list item directly. They can therefore be used only after
 * ConstructComponent has created _listItem.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Definitions.Molecules.BottomSheets;
using MileFen.Core.Definitions.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListItems;

namespace MileFen.Droid.Source.Molecules.BottomSheets
{
    /// <summary>
    /// A single-button bottom sheet with a list item (image and text) above the button.
    /// </summary>
    public class ListItemSingleTextButtonBottomSheet : SingleTextButtonBottomSheet, IListItemSingleTextButtonBottomSheet
    {
        private ListItem _listItem;

        public ListItemSingleTextButtonBottomSheet(Context context) : base(context) { }
        protected ListItemSingleTextButtonBottomSheet(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ListItemSingleTextButtonBottomSheet(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ListItemSingleTextButtonBottomSheet(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IListItem ListItem => _listItem;

        /// <summary>
        /// Every one of these four properties forwards straight to _listItem and holds no value of
        /// its own.
        /// </summary>
        public Color ListItemImageColor { get => _listItem.LeftImageTintColor; set => _listItem.LeftImageTintColor = value; }
        public string ListItemImage { get => _listItem.LeftImageResource; set => _listItem.LeftImageResource = value; }
        public string ListItemText { get => _listItem.Text; set => _listItem.Text = value; }
        public Color ListItemTextColor { get => _listItem.TextColor; set => _listItem.TextColor = value; }

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            // 20 units of horizontal padding on each side, so the image and text are inset from
            // the sheet's edges.
            _listItem = new ListItem(Context) { PaddingLeft = 20, PaddingRight = 20 };
            // Index 1 places the list item second among the sheet's children, after the first view
            // that the base construction added.
            AddView(_listItem, 1);
        }
    }
}
