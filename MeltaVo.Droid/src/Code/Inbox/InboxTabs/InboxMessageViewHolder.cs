/*
 * A list row for one inbox message. The constructor finds the row's child views and fixes the text
 * layout: a one-line header, and a description held to exactly two lines. It then defers a binding
 * of selection, badge visibility and background colour to the bound InboxMessage. IsLastItem is
 * set from outside and only toggles the divider under the row.
 */
using MileFen.Droid.Source.Molecules.ListViews.SwipeableListView;
using Android.Text;
using MileFen.Droid.Source.Molecules.Badges;
using MileFen.Core.Common.Models;
using MvvmCross.Plugin.Color.Platforms.Android;
using MeltaVo.Core.Code.Inbox.Common;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Utils;
using MileFen.Droid.Source.Atoms.Dividers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Containers;

using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Code.Inbox.InboxTabs
{
    public class InboxMessageViewHolder : SwipeableListViewViewHolder
    {
        readonly DefaultDivider _divider;
        readonly Badge _badge;
        bool _isLastItem;

        public InboxMessageViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            RootLayout = view.FindViewById<FrameLayout>(Resource.Id.inbox_message_root_container);
            ContentContainer = view.FindViewById<Container>(Resource.Id.inbox_message_content_container);
            var textContainer = view.FindViewById<Container>(Resource.Id.inbox_message_text_container);
            // Left and right padding get the same dimension, so the text sits evenly inside the
            // row.
            textContainer.PaddingLeft = new OpcoOverrideDimension(20, 0, 20);
            textContainer.PaddingRight = new OpcoOverrideDimension(20, 0, 20);

            var headerTextField = view.FindViewById<TitleXSTextField>(Resource.Id.inbox_message_header);
            headerTextField.MaxLines = 1;

            var messageTextField =
            view.FindViewById<BodySTextField>(Resource.Id.inbox_message_description);
            messageTextField.Ellipsize = TextUtils.TruncateAt.End;
            // With max and min lines both 2, every row keeps the same height. A one-line
            // description still takes two lines, and longer text is cut with an ellipsis at the
            // end.
            messageTextField.SetMaxLines(2);
            messageTextField.SetMinLines(2);

            _divider = view.FindViewById<DefaultDivider>(Resource.Id.inbox_message_divider);
            _badge = view.FindViewById<Badge>(Resource.Id.inbox_message_badge);
            // Badge visibility changes that come from the binding below are applied without a
            // transition animation.
            _badge.AnimateTransitions = false;

            // DelayBind runs this block only once the holder has a DataContext. The binding set is
            // typed to InboxMessage, so that context is expected to be one.
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<InboxMessageViewHolder, InboxMessage>();

                bindingSet.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
                bindingSet.Bind(_badge).For(v => v.IsVisible).To(vm => vm.IsBadgeVisible);
                bindingSet.Bind(this).For(v => v.BackgroundColor).To(vm => vm.PageBackgroundColor);
                bindingSet.Apply();
            });
        }

        public bool IsLastItem
        {
            get => _isLastItem;
            set
            {
                _isLastItem = value;
                // Invisible rather than Gone keeps the divider's space. The last row therefore has
                // the same height as the others and only loses the visible line.
                _divider.Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
            }
        }
    }
}
