/*
 * Styles the base row as a plain list item. The row is built first, then its paddings, spacing,
 * text colour, both image tints and suffix colour are set from ListItemStyles.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MileFen.Core.Resources.Styles.ListItems;

namespace MileFen.Droid.Source.Molecules.ListItems
{
    /// <summary>
    /// A plain list item: an image and a text.
    /// </summary>
    public class ListItem : BaseListItem
    {
        public ListItem(Context context) : base(context) { }
        protected ListItem(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public ListItem(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public ListItem(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        protected override void ConstructComponent()
        {
            // The base call has to come first, because the colour and tint setters below write to
            // child views that it creates.
            base.ConstructComponent();
            PaddingTop = ListItemStyles.ListItemStyle.PaddingTop;
            PaddingBottom = ListItemStyles.ListItemStyle.PaddingBottom;
            PaddingLeft = ListItemStyles.ListItemStyle.PaddingLeft;
            PaddingRight = ListItemStyles.ListItemStyle.PaddingRight;
            Spacing = ListItemStyles.ListItemStyle.Spacing;
            TextColor = ListItemStyles.ListItemStyle.TextColor;
            LeftImageTintColor = ListItemStyles.ListItemStyle.LeftImageTintColor;
            RightImageTintColor = ListItemStyles.ListItemStyle.RightImageTintColor;
            SuffixColor = ListItemStyles.ListItemStyle.SuffixColor;
        }
    }
}
