/*
 * Shows the account-confirmation dialog screen, locked to portrait and launched as a single task,
 * and drives it from an AccountCreationConfirmViewModel. OnCreate makes sure a view model exists,
 * looks up the four widgets, sets the activation icon from the current state, and subscribes to
 * later activation changes. It then binds button text and visibility to view-model flags through a
 * binding set, which only takes effect once Apply runs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Lifecycle;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Droid.Source.Converters.VisibilityConverters;
using MeltaVo.Droid.Source.Extensions;

namespace MeltaVo.Droid.Source.Views.Account {
    [Activity (
        Label = "Account Creation Confirm",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTask
     )]
    public class AccountCreationConfirmView : BaseView<AccountCreationConfirmViewModel> {
        private Button borderedButton;
        private Button borderlessButton;
        private ImageView activationImage;
        private ImageButton closeButton;

        public AccountCreationConfirmView() : base (Resource.Layout.confirm_account_creation_dialog) { }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            // If nothing attached a view model by the time base.OnCreate returns, one is loaded
            // through the resolved loader from a bare request with no saved state, so every later
            // line can dereference ViewModel.
            if (ViewModel == null) {
                var loader = DependencyUtils.Resolve<IMvxViewModelLoader>();
                ViewModel = (AccountCreationConfirmViewModel)loader.LoadViewModel(new MvxViewModelRequest(typeof(AccountCreationConfirmViewModel)), null);
            }

            closeButton = (ImageButton)this.FindViewById(Resource.Id.closeButton);
            activationImage = (ImageView)this.FindViewById(Resource.Id.activationImage);
            borderedButton = (Button)this.FindViewById(Resource.Id.BorderedButton);
            borderlessButton = (Button)this.FindViewById(Resource.Id.BorderlessButton);

            // Swaps the icon each time the view model reports an activation result: true shows the
            // activated drawable, false the not-activated one.
            ViewModel.OnAccountActivated += (sender, activated) => {
                if (activated) {
                    activationImage.SetBackground(ContextCompat.GetDrawable(this, Resource.Drawable.AccountActivatedIcon));
                } else {
                    activationImage.SetBackground(ContextCompat.GetDrawable(this, Resource.Drawable.AccountNotActivatedIcon));
                }
            };

            // Initial icon: this case and the confirmation case below both show the not-activated
            // drawable; any other state keeps the layout's background until the event above fires.
            if (ViewModel.AccountActivationState == AccountActivationState.InactivatedAccountFailure && !ViewModel.IsAccountActivated) {
                activationImage.SetBackground(ContextCompat.GetDrawable(this, Resource.Drawable.AccountNotActivatedIcon));
            }

            if (ViewModel.AccountActivationState == AccountActivationState.AccountCreationConfirmation) {
                activationImage.SetBackground(ContextCompat.GetDrawable(this, Resource.Drawable.AccountNotActivatedIcon));
            }

            var set = this.CreateBindingSet<AccountCreationConfirmView, AccountCreationConfirmViewModel>();

            set.Bind(borderlessButton).For("Title").To(vm => vm.SecondaryButtonText);
            set.Bind(borderlessButton).For(p => p.Visibility).To(vm => vm.ShowSecondaryButton)
                .WithConversion(BooleanToVisibleValueConverter.Name);

            set.Bind(borderedButton).For(p => p.Visibility).To(vm => vm.ShowPrimaryButton)
                .WithConversion(BooleanToVisibleValueConverter.Name);

            // The close button uses a different converter from the two buttons above and is bound
            // to HideCloseButton rather than a Show flag.
            set.Bind(closeButton).For(p => p.Visibility).To(vm => vm.HideCloseButton)
                .WithConversion(BooleanToGoneValueConverter.Name);

            set.Apply();
        }

        protected override bool IsSecured {
            get { return false; }
        }
    }
}
