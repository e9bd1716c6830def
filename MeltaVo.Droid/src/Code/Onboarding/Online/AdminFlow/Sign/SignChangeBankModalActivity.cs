/*
 * Presents a bank selection list as a modal over a transparent theme, reusing the preboarding bank
 * selection adapter. The window is stretched to full size, and custom animations run on opening
 * and closing. A blocking loader is bound to the view model's LoaderTask, so it covers the screen
 * while that task runs. ActionMessageBroadcastListenerRegistered is set both on creation and
 * before every resume.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.CoordinatorLayout.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Molecules;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign
{
    /// <summary>
    /// MvxActivityPresentation lets the MvvmCross presenter show this view model as its own
    /// activity, while the theme supplies the transparent modal look.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Label = "SignChangeBankModalActivity", Theme = "@style/Theme.Transparant.Modal")]
    public class SignChangeBankModalActivity : BaseActivity<SignChangeBankModalViewModel>
    {
        private Card _card;
        private ListView _listView;
        private PreboardingBankSelectionAdapter _adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Called right after base.OnCreate, this sets the entering animation. Finish sets the
            // matching exit pair.
            OverridePendingTransition(Resource.Animation.open_bottom, Resource.Animation.close_translate_to_left);

            SetContentView(Resource.Layout.SignChangeBankModalActivity);

            _card = FindViewById<Card>(Resource.Id.card);
            _listView = FindViewById<ListView>(Resource.Id.listView);

            _adapter = new PreboardingBankSelectionAdapter(BindingContext as MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext);
            _listView.Adapter = _adapter;

            SetDataBinding();
            SetStyling();

            // Runs after SetContentView, so the window fills the screen instead of keeping
            // whatever size the modal theme would give it.
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            ActionMessageBroadcastListenerRegistered = true;
        }

        protected override void OnResume()
        {
            // The flag is set before base.OnResume, so it is already true when the base resume
            // logic runs.
            ActionMessageBroadcastListenerRegistered = true;

            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();

            // This must follow base.Finish, because the transition applies to the activity change
            // that Finish starts.
            OverridePendingTransition(Resource.Animation.close_translate_to_left, Resource.Animation.close_bottom);
        }

        private void SetStyling()
        {
            _listView.ShowDivider = false;
            _listView.EnablePullToRefresh = false;
            // With no dividers and zero spacing, the rows sit directly against each other.
            _listView.Spacing = 0;
            _listView.OverScrollMode = OverScrollMode.Never;
        }

        private void SetDataBinding()
        {
            // The loader is created against this activity and kept only by the binding below; it
            // is not stored in a field.
            BlockingLoader blockingLoader = new BlockingLoader(this);

            MvxFluentBindingDescriptionSet<SignChangeBankModalActivity, SignChangeBankModalViewModel> set =
            this.CreateBindingSet<SignChangeBankModalActivity, SignChangeBankModalViewModel>();

            // Active follows LoaderTask.IsNotCompleted, so the loader shows while the task runs
            // and hides once it completes.
            set.Bind(blockingLoader)
               .For(b => b.Active)
               .To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }
    }
}
