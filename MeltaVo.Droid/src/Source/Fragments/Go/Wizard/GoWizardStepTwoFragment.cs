/*
 * Shows the second wizard step as a list driven by GoWizardStepTwoAdapter, which receives the view
 * model's title, body text and item-selected command. After creating the adapter, OnCreateView
 * binds the view model's GoFormData.JobOptions to the adapter and binds GoFormData to this
 * fragment's own property. That property's setter also passes the job options to the adapter. Form
 * data is saved as JSON and, on recreation, restored into the view model before the views and
 * bindings are set up.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Go.Wizard;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Fragments.Go.Adapters;
using MeltaVo.Droid.Source.Views.Go;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class GoWizardStepTwoFragment : MvxBaseFragment<GoWizardStepTwoSubViewModel>
    {
        private AppCompatButton _buttonNextStep;
        private RecyclerView _recyclerView;
        private GoWizardStepTwoAdapter _adapter;
        /// <summary>
        /// Holds the last GoFormData received through the binding and backs the GoFormData
        /// property.
        /// </summary>
        private GoFormData _goFormData;

        public override int LayoutResource => Resource.Layout.fragment_go_wizard_step_two;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Restoring runs before the adapter and bindings exist, so the view model already
            // holds the restored data when the bindings below are applied.
            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            _buttonNextStep = RootView.FindViewById<AppCompatButton>(Resource.Id.go_wizard_step_two_button_next);
            _recyclerView = RootView.FindViewById<RecyclerView>(Resource.Id.recyclerview);

            // The adapter must exist before the binding set is built, because it is one of the
            // binding targets.
            InitializeRecyclerView();

            var fluentBindingDescriptionSet = this.CreateBindingSet<GoWizardStepTwoFragment, GoWizardStepTwoSubViewModel>();
            fluentBindingDescriptionSet.Bind(_adapter)
                .For(ad => ad.JobOptions).To(vm => vm.GoFormData.JobOptions);
            fluentBindingDescriptionSet.Bind(this)
                .For(fr => fr.GoFormData).To(vm => vm.GoFormData);
            fluentBindingDescriptionSet.Apply();

            return RootView;
        }

        public GoFormData GoFormData
        {
            get
            {
                return _goFormData;
            }
            set
            {
                _goFormData = value;
                // The setter is the binding target, so each GoFormData value the view model
                // publishes is forwarded to the adapter's JobOptions.
                _adapter.JobOptions = _goFormData.JobOptions;

            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            // When no converter resolves, a null string is stored, and RestoreInstanceState skips
            // it.
            var goFormDataSerialized = mvxJsonConverter?.SerializeObject(ViewModel.GoFormData);
            outState.PutString(nameof(GoFormData), goFormDataSerialized);
            base.OnSaveInstanceState(outState);
        }

        private void RestoreInstanceState(RestoredData restoredData)
        {
            if (restoredData == null || ViewModel == null)
            {
                return;
            }

            IMvxJsonConverter mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            if (mvxJsonConverter == null)
            {
                return;
            }
            string goFormDataDeserialized = restoredData.GetString(nameof(GoFormData));

            if(!string.IsNullOrEmpty(goFormDataDeserialized))
            {
                GoFormData goFormData = mvxJsonConverter.DeserializeObject<GoFormData>(goFormDataDeserialized);
                if (goFormData != null)
                {
                    ViewModel.UpdateMetaData(goFormData);
                }
                // The button state is rechecked for any non-empty saved string, even if
                // deserialization returns null.
                ViewModel.CheckButtonState();
            }
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (Activity is GoWizardView goWizardView)
            {
                // Registers this step's view model with the hosting wizard activity when the
                // fragment sits in a GoWizardView.
                goWizardView.SubViewModelChanged(ViewModel);
            }
        }

        private void InitializeRecyclerView()
        {
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));
            // The adapter gets the fragment's context and the view model's item command, and
            // copies TitleText and BodyText once at creation instead of binding them.
            _adapter = new GoWizardStepTwoAdapter(this.Context, ViewModel.ItemSelectedCommand)
            {
                TitleText = ViewModel.TitleText,
                BodyText = ViewModel.BodyText,
            };
            _recyclerView.SetAdapter(_adapter);
        }
    }
}
