/*
 * Binds one payslip row, with download and share buttons that pass the row's Payslip to commands
 * supplied by the adapter. It also adds bottom padding when the row is marked as the last item.
 */
using Android.Net;
using Android.Views;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Buttons.ImageButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Finances.Common;

namespace MeltaVo.Droid.Code.Finance.FinanceTabs.Payslips;

public class PayslipsViewHolder : ListViewViewHolder
{
    private Container _container;
    private ImageButton _downloadImageButton;
    private ImageButton _shareImageButton;
    
    private IMvxAsyncCommand<Payslip>? _downloadCommand;
    private IMvxAsyncCommand<Payslip>? _shareCommand;

    private bool _isLastItem;
    public bool IsLastItem
    {
        get => _isLastItem;
        set
        {
            _isLastItem = value;
            // 20 for the last row and 0 otherwise; resetting to 0 matters because a recycled
            // holder may have been the last row before.
            _container.PaddingBottom = value ? 20 : 0;
        }
    }
    
    /// <summary>
    /// The moreCommand argument is stored as the share command, and the more button drives it.
    /// </summary>
    public PayslipsViewHolder(View view, IMvxAndroidBindingContext context, IMvxAsyncCommand<Payslip>? downloadCommand, IMvxAsyncCommand<Payslip>? moreCommand) : base(view, context)
    {
        _container = view.FindViewById<Container>(Resource.Id.payslip_container);
        _downloadImageButton = view.FindViewById<ImageButton>(Resource.Id.payslip_button_download);
        // The share button is the view with the payslip_button_more id.
        _shareImageButton = view.FindViewById<ImageButton>(Resource.Id.payslip_button_more);
        
        _downloadCommand = downloadCommand;
        _shareCommand = moreCommand;

        SetBehaviour();
    }
    
    private void SetBehaviour()
    {
        _downloadImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonDownloadClicked);
        // Each button gets a plain MvxAsyncCommand that calls a handler here; the handler forwards
        // the click to the adapter's command.
        _shareImageButton.ClickCommand = new MvxAsyncCommand(OnImageButtonShareClicked); 
    }

    private Task OnImageButtonDownloadClicked()
    {
        // Nothing happens unless DataContext is a Payslip; a null command is also skipped.
        if(DataContext is Payslip payslip)
        {
            // The handler does not await this call, so its returned task finishes at once rather
            // than when the command finishes.
            _downloadCommand?.ExecuteAsync(payslip);
        }
        return Task.CompletedTask;
    }
    
    private Task OnImageButtonShareClicked()
    {
        // Same check as download: only a Payslip DataContext is forwarded, to the share command.
        if(DataContext is Payslip payslip)
        {
            _shareCommand?.ExecuteAsync(payslip);
        }
        
        return Task.CompletedTask;
    }
}
