/*
 * Defines a list view with its items, layout and animation options, empty view, and paging and
 * refresh flags. It also has events and async commands for viewed items, loading more and
 * refreshing, plus a way to scroll back to the top.
 */
using System;
using System.Collections;
using MvvmCross.Commands;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.EmptyViews;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.ListView;

public interface IListView:
    IView
{
    /// <summary>
    /// Viewed items arrive as a non-generic IList, the same parameter type that ItemsViewedCommand
    /// takes.
    /// </summary>
    event EventHandler<IList> OnItemsViewed;
    event EventHandler<object> OnLoadMore;
    event EventHandler OnStartRefreshing;
    IMvxAsyncCommand<IList> ItemsViewedCommand { get; set; }
    IMvxAsyncCommand LoadMoreCommand { get; set; }
    IMvxAsyncCommand RefreshCommand { get; set; }
    IEmptyView EmptyView { get; set; }
    
    /// <summary>
    /// Items is a non-generic IEnumerable, so any collection type can be assigned.
    /// </summary>
    IEnumerable Items { get; set; }
    float Spacing { get; set; }
    float Padding { get; set; }
    bool OverScroll { get; set; }
    bool ShowDivider { get; set; }
    bool EnableEmptyView { get; set; }
    bool EnableLoadMore { get; set; }
    bool EnablePullToRefresh { get; set; }
    bool IsRefreshing { get; set; }
    bool IsLoadingMore { get; set; }
    ListViewItemAnimationStyle ItemAnimationStyle { get; set; }
    
    void ScrollToTop();
}
