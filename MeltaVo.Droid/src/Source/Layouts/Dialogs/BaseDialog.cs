using System;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace MeltaVo.Droid.Source.Layouts.Dialogs
{
    /// <summary>
    /// Base of the old themed dialogs.
    /// </summary>
    public class BaseDialog : Dialog
    {
        protected BaseDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BaseDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        /// <summary>
        /// Requests a window feature (such as no title) before the content view is set.
        /// </summary>
        public bool SupportRequestWindowFeature(int featureId)
        {
            return RequestWindowFeature(featureId);
        }
    }
}
