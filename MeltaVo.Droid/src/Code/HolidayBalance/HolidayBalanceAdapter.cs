/*
 * List adapter that inflates each row from the HolidayBalanceCell layout and gives every row
 * holder the expansion command set on the adapter. After the base binding, it flags the row at
 * position 0 as the first row.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.HolidayBalance;

public class HolidayBalanceAdapter : ListViewAdapter
{
    /// <summary>
    /// This is read each time a holder is created, so set it before rows appear; holders that
    /// already exist keep the value they were given.
    /// </summary>
    public IMvxAsyncCommand<bool> ExpansionChangedCommand;

    public HolidayBalanceAdapter(IMvxAndroidBindingContext bindingContext)
        : base(bindingContext)
    {
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Each row gets its own binding context, sharing the parent's inflater holder, so it can
        // bind to its own item.
        var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
        var view = context.BindingInflate(Resource.Layout.HolidayBalanceCell, parent, false);
        return new HolidayBalanceViewHolder(view, context, ExpansionChangedCommand) { Id = Resource.Layout.HolidayBalanceCell };
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        if (holder is HolidayBalanceViewHolder viewHolder)
        {
            // This is set on every bind, so a recycled holder loses its first-row padding when it
            // moves away from position 0.
            viewHolder.IsFirstItem = position == 0;
        }
    }
}
