/*
 * Supplies the rows of the expense-declaration list. Each row view is inflated with its own
 * binding context and gets the click and expansion commands the adapter holds when that row is
 * created, so those commands must be set before the list first asks for rows. On bind, positions
 * past ItemCount are ignored and the first row is flagged. Bound holders are kept in a list until
 * recycling removes them.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Droid.Source.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Common;

namespace MeltaVo.Droid.Code.Expenses.ExpensesOverview
{
	public class ExpensesDeclarationItemsAdapter : ListViewAdapter
	{
        public IMvxCommand<ExpensesDeclaration> ItemClickCommand { get; set; }
        public IMvxAsyncCommand<bool> ExpansionChangedCommand;

        private List<ExpensesDeclarationTableViewHolder> _visibleViewHolders = new List<ExpensesDeclarationTableViewHolder>();

        public ExpensesDeclarationItemsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {}

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The per-row context reuses the parent binding context's inflater holder, so bindings
            // declared in the cell layout attach to this row's own data context.
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = itemBindingContext.BindingInflate(Resource.Layout.expenses_overview_table_view_cell, parent, false);
            // The commands are copied into the holder here, so reassigning the adapter properties
            // later does not reach rows that already exist.
            return new ExpensesDeclarationTableViewHolder(view, itemBindingContext, parent.Context, ItemClickCommand, ExpansionChangedCommand)
			{
				Id = Resource.Layout.expenses_overview_table_view_cell
			};
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A bind request for a position at or past ItemCount returns before any binding, so
            // the holder keeps its previous content.
            if (position >= ItemCount)
			{
				return;
			}

			base.OnBindViewHolder(holder, position);

			var viewHolder = holder as ExpensesDeclarationTableViewHolder;
			// Only position 0 is flagged, for example IsFirstItem is true for position 0 and false
			// for position 3.
			viewHolder.IsFirstItem = position == 0;

			_visibleViewHolders?.Add(viewHolder);
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
			var viewHolder = holder as ExpensesDeclarationTableViewHolder;
			// Removal happens before the base call, so a recycled holder leaves the tracked list
			// as soon as it is released.
			_visibleViewHolders?.Remove(viewHolder);

			base.OnViewRecycled(holder);
        }
    }
}
