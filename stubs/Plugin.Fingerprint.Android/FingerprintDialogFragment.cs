// Stands in for the Android dialog of Plugin.Fingerprint (Plugin.Fingerprint.Dialog.FingerprintDialogFragment): the
// base of an app's own fingerprint dialog. There is no sensor here, so no scan ever fails and OnFailedTry is only
// called if a subclass or a test calls it.

namespace Plugin.Fingerprint.Dialog
{
    public class FingerprintDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public FingerprintDialogFragment() { }

        /// <summary>Called after a scan that did not match; the sensor then listens again.</summary>
        public virtual void OnFailedTry() { }
    }
}
