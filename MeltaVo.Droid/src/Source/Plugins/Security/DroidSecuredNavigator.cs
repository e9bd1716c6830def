/*
 * On Android, clearing the back stack sets a shared flag and then broadcasts a local intent so
 * that registered receivers can react.
 */
using AndroidX.LocalBroadcastManager.Content;
using MeltaVo.Core;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;

namespace MeltaVo.Droid.Source.Plugins.Security
{
    public class DroidSecuredNavigator : SecuredNavigator
    {
        protected override void ClearBackStack()
        {
            // Setting the flag before sending means it is already true when receivers handle the
            // intent.
            AppStart.NavigationStackCleared = true;

            var intent = new Android.Content.Intent(StopAllBroadcastReceiver.BroadCastIdentifier);
            LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(intent);
        }

        protected override void DoBeforePincodeShown()
        {
            // No implementation
        }
    }
}
