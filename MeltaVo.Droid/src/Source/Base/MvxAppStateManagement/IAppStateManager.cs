/*
 * Contract for tracking activity instances: instances are registered and unregistered, one can be
 * marked as shown and queried, foreground and visibility flags are settable, and an event reports
 * changes in the instance count.
 */
using System;
using Android.App;

namespace MeltaVo.Droid.Source.Base.MvxAppStateManagement
{
    public interface IAppStateManager
    {
        void ClearInstanceHistory();
        bool IsAnyActivityVisible { get; set; }
        bool IsAppInForeground { get; set; }
        void SetShownActivity(Activity instance);
        bool IsShownActivity(Activity instance);
        void UpdateAppState();
        void RegisterInstance(Activity instance);
        void UnregisterInstance(Activity instance);
        event EventHandler<InstanceCountEventArgs> InstanceCountChanged;
    }
}
