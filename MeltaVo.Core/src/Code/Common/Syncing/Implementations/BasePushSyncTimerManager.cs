/*
 * Runs a repeating push sync. StartSyncingLoop sets the timer to the fixed interval, attaches the
 * elapsed handler and starts it, and each tick calls Sync, which passes the work to the resolved
 * push sync manager. StopSyncingLoop stops the timer and detaches the handler. Both methods check
 * IsRunning first, so a repeated start does not attach a second handler and a stop on an idle
 * timer does nothing.
 */
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Plugins.Timers;
using MeltaVo.Core.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;
using ITimer = MeltaVo.Core.Plugins.Timers.ITimer;

namespace MeltaVo.Core.Code.Common.Syncing.Implementations
{
  public abstract class BasePushSyncTimerManager: IPushSyncTimerManager
  {
    #region Constants

    private const double _interval = 10000;

    #endregion

    #region Fields

    private readonly IPushSyncManager _pushSyncManager;
    private readonly ITimer _syncTimer;

    #endregion

    #region Constructors

    protected BasePushSyncTimerManager()
    {
      _pushSyncManager = DependencyUtils.Resolve<IPushSyncManager>();
      _syncTimer = DependencyUtils.Resolve<ITimerFactory>().Create();
    }

    #endregion

    #region Public Methods

    public virtual void StartSyncingLoop()
    {
      if (_syncTimer.IsRunning)
      {
        return;
      }

      _syncTimer.SetInterval(_interval);
      _syncTimer.Elapsed += OnSyncTimerElapsed;
      _syncTimer.Start();
    }

    public virtual void StopSyncingLoop()
    {
      if (!_syncTimer.IsRunning)
      {
        return;
      }

      _syncTimer.Stop();
      _syncTimer.Elapsed -= OnSyncTimerElapsed;
    }

    public async Task Sync(CancellationToken? cancellationToken = null)
    {
      await _pushSyncManager.Sync(cancellationToken);
    }

    #endregion

    #region Private Methods

    private async void OnSyncTimerElapsed(object sender, EventArgs e)
    {
      // Timer ticks pass no cancellation token to the sync.
      await Sync();
    }

    #endregion
  }
}
