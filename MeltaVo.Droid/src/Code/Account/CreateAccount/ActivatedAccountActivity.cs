/*
 * Shows the activated-account screen. OnCreate inflates the layout, finds the header, creates a
 * blocking loader and binds both to ActivatedAccountViewModel: the view model's back image and
 * BackCommand drive the header's left button, and its LoaderTask keeps the loader active.
 * OnDestroy disposes the loader.
 */
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Headers;
using MeltaVo.Core.Code.Account.CreateAccount;
using MeltaVo.Droid.Code.Common;

namespace MeltaVo.Droid.Code.Account.CreateAccount
{
    [Activity(Label = "ActivatedAccountActivity")]
    public class ActivatedAccountActivity : BaseActivity<ActivatedAccountViewModel>
    {
        #region Private members

        private MileFen.Droid.Source.Molecules.Headers.Header _header;
        private MileFen.Droid.Source.Molecules.Loaders.BlockingLoader _blockingLoader;
        #endregion

        #region Override methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activated_account);
            _header = FindViewById<MileFen.Droid.Source.Molecules.Headers.Header>(Resource.Id.header);
            // The loader is built in code with this activity as its context rather than taken from
            // the layout, so the activity owns it and releases it in OnDestroy.
            _blockingLoader = new MileFen.Droid.Source.Molecules.Loaders.BlockingLoader(this);

            SetDataBinding();
        }

        protected override void OnDestroy()
        {
            if (_blockingLoader != null)
            {
                _blockingLoader?.Dispose();
                _blockingLoader = null;
            }
            base.OnDestroy();
        }
        #endregion
        #region Ddatabinding
        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<ActivatedAccountActivity, ActivatedAccountViewModel>();
            set.Bind(_header).For(p => p.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(_header).For(p => p.LeftImageButtonCommand).To(vm => vm.BackCommand);
            // Active follows LoaderTask.IsNotCompleted, so the loader blocks the screen for as
            // long as the view model's load task is still running.
            set.Bind(_blockingLoader)
                 .For(p => p.Active)
                 .To(vm => vm.LoaderTask.IsNotCompleted);
            set.Apply();
        }
        #endregion
    }
}
