/*
 * Creates payslip rows for the list, giving each new row its own binding context and the download
 * and share commands. On every bind it recomputes whether the row is the last one.
 */
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Finances.Common;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs.Payslips;

public class PayslipsAdapter : ListViewAdapter
{
    public IMvxAsyncCommand<Payslip>? DownloadCommand;
    public IMvxAsyncCommand<Payslip>? ShareCommand;
    
    public PayslipsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

    
    public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        // Each holder gets a fresh binding context built from the parent's context and the shared
        // layout inflater holder.
        var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
        var view = context.BindingInflate(Resource.Layout.item_finance_payslip, parent, false);
        // The commands are captured when the holder is created, so commands assigned later only
        // reach holders created afterwards.
        return new PayslipsViewHolder(view, context, DownloadCommand, ShareCommand){Id = Resource.Layout.item_finance_payslip};
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        base.OnBindViewHolder(holder, position);

        if (holder is PayslipsViewHolder viewHolder)
            viewHolder.IsLastItem = position == ItemCount - 1;
    }
}
