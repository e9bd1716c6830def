/*
 * Adapts IOnLoadMoreListener to a plain callback: each LoadMore call invokes the supplied Action
 * and ignores both counts; a null Action is skipped.
 */
using MeltaVo.Droid.Source.Controls.DynamicRecycler.LoadMOre;
using System;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments.Listeners
{
    public class PayslipsLoadMoreListener : IOnLoadMoreListener
    {
        Action _onLoadMore;

        public PayslipsLoadMoreListener(Action onLoadMore)
        {
            _onLoadMore = onLoadMore;
        }

        public void LoadMore(int itemsCount, int maxLastVisiblePosition)
        {
            _onLoadMore?.Invoke();
        }
    }
}
