/*
 * Shows the what's-new modal as a full-window activity that slides up from the bottom when opened
 * and slides back down when finished. OnCreate inflates the layout and gives the modal view the
 * activity's binding context. It then binds the view's items, item count, current index, close
 * command and background colour to the view model and applies the binding set. The
 * ActionMessageBroadcastListenerRegistered flag is set to true in OnCreate and again on every
 * resume.
 */
using Android.App;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Code.WhatsNew;
using MeltaVo.Droid.Code.Common;
using MileFen.Droid.Source.Molecules.ModalViews.WhatsNew;
using Google.Android.Material.Dialog;
using Android.Content.Res;
using MvvmCross;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.WhatsNew
{
    [Activity(Theme = "@style/Theme.Transparant.Modal")]
    public class WhatsNewActivity : BaseActivity<WhatsNewViewModel>
    {
        private WhatsNewModalView _whatsNewModalView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The enter transition slides this activity in from the bottom while the previous
            // screen uses the hold animation, so it stays put underneath.
            OverridePendingTransition(Resource.Animation.slide_in_from_bottom, Resource.Animation.hold);

            SetContentView(Resource.Layout.whatsnew_activity);
            _whatsNewModalView = FindViewById<WhatsNewModalView>(Resource.Id.whatsnew_modelview);
            
            // The `as` cast gives the modal view null instead of throwing if the activity's
            // context is not an IMvxAndroidBindingContext.
            _whatsNewModalView.BindingContext = BindingContext as IMvxAndroidBindingContext;

            var set = this.CreateBindingSet<WhatsNewActivity, WhatsNewViewModel>();
            set.Bind(_whatsNewModalView).For(v => v.Items).To(vm => vm.WhatsNewItems);
            set.Bind(_whatsNewModalView).For(v => v.ItemCount).To(vm => vm.WhatsNewItems.Count);
            set.Bind(_whatsNewModalView).For(p => p.CurrentIndex).To(vm => vm.CurrentIndex);
            set.Bind(_whatsNewModalView).For(p => p.ButtonCloseClickedCommand).To(vm => vm.CloseCommand);
            // The view model's colour goes through the "NativeColor" value converter before it
            // reaches the view.
            set.Bind(_whatsNewModalView).For(v => v.BackgroundColor).To(vm => vm.PageBackgroundColor).WithConversion("NativeColor");
            set.Apply();

            // The window is stretched to match its parent in both directions.
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            this.ActionMessageBroadcastListenerRegistered = true;

        }

        protected override void OnResume()
        {
            // The flag is assigned before the base call, so base resume logic already sees true.
            this.ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();
            // The exit transition is set after base.Finish so that it applies to this activity
            // closing: it slides down while the screen beneath holds.
            OverridePendingTransition(Resource.Animation.hold, Resource.Animation.slide_out_to_bottom);
        }
    }
}
