using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace MeltaVo.Droid.Source.Views.Support
{
    /// <summary>
    /// StickyButtonsItemDecoration Class
    /// </summary>
    /// <seealso cref="RecyclerView.ItemDecoration" />
    public class StickyButtonsItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// Height of one answer button, taken once from the footer height divided by the button
        /// count; -1 means not yet measured.
        /// </summary>
        private int calculatedButtonHeight = -1;
        private int mPreviousButtonHeight = 0;
        private bool mAlreadyTryingAgain = false;

        /// <summary>
        /// When subclasses implement this method they can call <see cref="M:Android.Graphics.Rect.Set(System.Int32,System.Int32,System.Int32,System.Int32)" /> on the current Rect. The offsets
        /// provided describe additional space that should be added around the supplied child
        /// view.
        /// </summary>
        /// <param name="outRect">
        /// <see cref="!:Android.Graphics.Rect" /> to receive the output.
        /// If the item has no offsets to be applied, callers can leave it unchanged
        /// (but some implementations may opt to set it as a zero rectangle.)
        /// </param>
        /// <param name="view">The child view to decorate</param>
        /// <param name="parent">RecyclerView this ItemDecoration is decorating</param>
        /// <param name="state">The current state of RecyclerView.</param>
        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            // Assumes the adapter is a SupportAdapter; any other adapter throws here.
            var adapter = parent.GetAdapter() as SupportAdapter;
            var count = adapter.ItemCount;
            var buttonAmount = adapter.ButtonItems.Count;

            // Only the first answer button, the item right after the conversation, gets a top
            // offset, which pushes the buttons to the bottom.
            if (this.IsFirstButton(parent, view))
            {
                // Calculate top offset when first view is created
                if (view.Height == 0 && state.DidStructureChange())
                {
                    // Before the footer is measured it is pushed 5000 px down, out of sight, and a
                    // redraw is posted so the next pass can measure it.
                    this.HideFooterAndUpdate(outRect, view, parent, 5000);
                }
                else if (state.DidStructureChange())
                {
                    var offset = this.CalculateTopOffset(parent, view, count);

                    // An unchanged height may be stale, so one retry using the estimated height is
                    // made before the value is accepted.
                    if (view.Height == this.mPreviousButtonHeight)
                    {
                        if (!this.mAlreadyTryingAgain)
                        {
                            this.mAlreadyTryingAgain = true;

                            // try again
                            offset = this.CalculateTopOffset(parent, view, count, this.calculatedButtonHeight * buttonAmount);
                            this.HideFooterAndUpdate(outRect, view, parent, offset);
                        }
                        else
                        {
                            this.mPreviousButtonHeight = view.Height;

                            if (this.calculatedButtonHeight == -1)
                            {
                                // Integer division; for example, a 290 px footer with 3 buttons
                                // gives 96.
                                this.calculatedButtonHeight = view.Height / buttonAmount;
                            }

                            outRect.Set(0, offset, 0, 0);
                            this.mAlreadyTryingAgain = false;
                        }
                    }
                    else
                    {
                        this.mPreviousButtonHeight = view.Height;

                        if (this.calculatedButtonHeight == -1)
                        {
                            this.calculatedButtonHeight = view.Height / buttonAmount;
                        }

                        outRect.Set(0, offset, 0, 0);
                        this.mAlreadyTryingAgain = false;
                    }
                }
                else
                {
                    // When the structure has not changed, the stored per-button height times the
                    // button count is used instead of the current view height.
                    var offset = this.CalculateTopOffset(parent, view, count, this.calculatedButtonHeight * buttonAmount);
                    this.HideFooterAndUpdate(outRect, view, parent, offset);
                }
            }
            else
            {
                outRect.Set(0, 0, 0, 0);
            }
        }

        private void HideFooterAndUpdate(Rect outRect, View footerView, RecyclerView parent, int position)
        {
            outRect.Set(0, position, 0, 0);
            // A zero offset posts no refresh, which ends the loop of layout passes.
            if (position != 0)
            {
                footerView.Post(new Action(() =>
                {
                    // Posted rather than called directly, because the adapter cannot be notified
                    // during a layout pass.
                    parent.GetAdapter().NotifyDataSetChanged();
                }));
            }
        }

        /// <summary>
        /// Calculates the top offset.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="footerView">The footer view.</param>
        /// <param name="itemCount">The item count.</param>
        /// <param name="footerViewSize">Size of the footer view.</param>
        /// <returns>System.Int32.</returns>
        private int CalculateTopOffset(RecyclerView parent, View footerView, int itemCount, int footerViewSize = 0)
        {
            if (footerViewSize == 0)
            {
                footerViewSize = footerView.Height;
            }

            // Free space above the footer. For example, a 1600 px list with 900 px of conversation
            // and a 300 px footer gives 400.
            var topOffset = parent.Height - this.VisibleChildsHeightWithFooter(parent, itemCount, footerViewSize);
            topOffset = Math.Max(0, topOffset);
            return topOffset;
        }

        private int VisibleChildsHeightWithFooter(RecyclerView parent, int itemCount, int footerViewSize)
        {
            var totalHeight = 0;
            var visibleChilds = Math.Min(parent.ChildCount, itemCount);

            // The last visible child is left out; it is taken to be the footer, whose size is
            // added separately.
            for (var i = 0; i < visibleChilds - 1; i++)
            {
                totalHeight += parent.GetChildAt(i).Height;
            }

            return totalHeight + footerViewSize;
        }

        private bool IsFirstButton(RecyclerView parent, View view)
        {
            var adapter = parent.GetAdapter() as SupportAdapter;

            if (adapter != null)
            {
                var position = parent.GetChildAdapterPosition(view);
                return position == adapter.ConversationItems.Count;
            }

            return false;
        }
    }
}
