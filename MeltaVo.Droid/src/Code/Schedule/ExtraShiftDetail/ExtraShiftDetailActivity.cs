/*
 * Shows the details of an extra shift and keeps its countdown line current. OnCreate binds the
 * header back button, the back icon and a blocking loader to the view model. It then starts a
 * one-second timer whose ticks move onto the UI thread and copy the item's countdown title into
 * the time list item until the item reports it has expired. OnDestroy detaches and stops the
 * timer.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.ListItems;
using MeltaVo.Droid.Extensions;
using Timer = System.Timers.Timer;
using AndroidResource = Android.Resource;

using MvvmCross.Platforms.Android.Binding.BindingContext;

using MeltaVo.Core.Code.Schedule.ExtraShiftDetail;

namespace MeltaVo.Droid.Code.Schedule.ExtraShiftDetail;

using Android.App;
using Common;
using MvvmCross.Binding.BindingContext;

[Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "ExtraShifts detail", WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustPan)]
public class ExtraShiftDetailActivity : BaseActivity<ExtraShiftDetailViewModel>
{
    /// <summary>
    /// Raises Elapsed on a thread-pool thread, so its handler must not touch views directly.
    /// </summary>
    private Timer _timer;

    private ListItem timerTextview;

    private PrimarySmallDefaultButton _acceptButton;

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.ExtraShiftDetailActivity);

        var header = FindViewById<Header>(Resource.Id.header);
        _acceptButton = FindViewById<PrimarySmallDefaultButton>(Resource.Id.buttonAccept);
        var loader = new BlockingLoader(this);

        var set = this.CreateBindingSet<ExtraShiftDetailActivity, ExtraShiftDetailViewModel>();

        set.Bind(header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
        set.Bind(header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

        // The loader blocks the screen for as long as the accept task is still running.
        set.Bind(loader).For(p => p.Active).To(vm => vm.AcceptExtraShiftNotifyTask.IsNotCompleted);

        set.Apply();

        timerTextview = FindViewById<ListItem>(Resource.Id.listItemTime);

        _timer = new Timer()
        {
            Interval = 1000,
        };

        _timer.Elapsed += OnTimerElapsed;
        // Started after the time list item is looked up, since the first tick may write to it.
        _timer.Start();

        UpdateButtonPadding();
    }

    private void UpdateButtonPadding()
    {
        _acceptButton.UpdateMarginIfNeeded(5f);
    }

    protected override void OnDestroy()
    {
        _timer.Elapsed -= OnTimerElapsed;
        _timer?.Stop();

        base.OnDestroy();
    }

    private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        RunOnUiThread(() =>
        {
            // Skips the tick while the view, the view model or the shift item is not yet
            // available.
            if (timerTextview == null || ViewModel == null || ViewModel.ExtraShiftItem == null || _timer == null)
            {
                return;
            }

            timerTextview.Text = ViewModel?.ExtraShiftItem?.CountdownTitle;

            // Once the item has expired the countdown no longer changes, so the timer is stopped
            // after the final title is written.
            if (ViewModel.ExtraShiftItem.IsExpired)
            {
                _timer?.Stop();
            }
        });
    }
}
