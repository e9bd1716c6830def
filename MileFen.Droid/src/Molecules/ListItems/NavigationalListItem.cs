/*
 * Turns the base row into a clickable item styled from NavigationalListItemStyles and inserts a
 * badge just before the right image. Each click starts ClickCommand and then
 * ActionTriggeredCommand, skipping either one that is null. Neither command is awaited, so the
 * second starts without waiting for the first to finish.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Molecules.Badges;
using MileFen.Core.Definitions.Molecules.ListItems;
using MileFen.Core.Resources.Styles.ListItems;
using MileFen.Droid.Source.Molecules.Badges;

namespace MileFen.Droid.Source.Molecules.ListItems
{
    /// <summary>
    /// A clickable list item that leads somewhere: a tap runs ClickCommand (and
    /// ActionTriggeredCommand).
    /// </summary>
    public class NavigationalListItem : BaseListItem, INavigationalListItem
    {
        private Badge _badge;

        public NavigationalListItem(Context context) : base(context) { }
        protected NavigationalListItem(IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle) { }
        public NavigationalListItem(Context context, IAttributeSet attributes) : base(context, attributes) { }
        public NavigationalListItem(Context context, IAttributeSet attributes, int defStyle) : base(context, attributes, defStyle) { }

        public IMvxAsyncCommand ClickCommand { get; set; }
        public IMvxAsyncCommand ActionTriggeredCommand { get; set; }
        public IBadge Badge => _badge;

        protected override void ConstructComponent()
        {
            base.ConstructComponent();
            Clickable = true;
            PaddingTop = NavigationalListItemStyles.NavigationalListItemStyle.PaddingTop;
            PaddingBottom = NavigationalListItemStyles.NavigationalListItemStyle.PaddingBottom;
            PaddingLeft = NavigationalListItemStyles.NavigationalListItemStyle.PaddingLeft;
            PaddingRight = NavigationalListItemStyles.NavigationalListItemStyle.PaddingRight;
            Spacing = NavigationalListItemStyles.NavigationalListItemStyle.Spacing;
            TextColor = NavigationalListItemStyles.NavigationalListItemStyle.TextColor;
            LeftImageTintColor = NavigationalListItemStyles.NavigationalListItemStyle.LeftImageTintColor;
            RightImageTintColor = NavigationalListItemStyles.NavigationalListItemStyle.RightImageTintColor;
            _badge = new Badge(Context);
            // Inserting at ChildCount - 1 puts the badge before the last child, the right image,
            // so the order is left image, text, suffix, badge, right image.
            AddView(_badge, ChildCount - 1);
            Click += OnItemClicked;
        }

        private void OnItemClicked(object sender, EventArgs e)
        {
            // ExecuteAsync is started without being awaited, so the click handler returns at once
            // and any result or failure is not observed here.
            ClickCommand?.ExecuteAsync();
            ActionTriggeredCommand?.ExecuteAsync();
        }
    }
}
