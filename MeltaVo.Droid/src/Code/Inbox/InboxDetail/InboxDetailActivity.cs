/*
 * Shows a single inbox message in portrait with a header bar. Header taps are routed to the view
 * model: the left button runs BackCommand and the second right button runs DeleteMessageCommand.
 * Both button icons also come from the view model through bindings that are set up once in
 * OnCreate.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Core.Code.Inbox.InboxDetail;
using MileFen.Droid.Source.Molecules.Headers;
using Android.Content.PM;

namespace MeltaVo.Droid.Code.Inbox.InboxDetail
{
    /// <summary>
    /// The soft keyboard starts hidden and resizes the window when shown; the screen stays in
    /// portrait.
    /// </summary>
    [Activity(Label = "Inbox Detail", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize | Android.Views.SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]   
    public class InboxDetailActivity : BaseActivity<InboxDetailViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActInboxDetailFrame);
            // The header must be in ActInboxDetailFrame, because it is used without a null check.
            var header = FindViewById<Header>(Resource.Id.inboxDetailOverlayFrame);

            var bindingSet = this.CreateBindingSet<InboxDetailActivity, InboxDetailViewModel>();

            bindingSet.Bind(header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm=>vm.BackCommand);
            bindingSet.Bind(header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

            bindingSet.Bind(header.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm=>vm.DeleteMessageCommand);
            bindingSet.Bind(header).For(v => v.SecondRightImageButtonResource).To(vm => vm.ImageResourceDelete);

            // Apply activates all four bindings at once; without it neither the buttons nor the
            // icons would be connected.
            bindingSet.Apply();

        }
    }
}
