/*
 * Shows the third wizard step as a list of job options backed by GoWizardStepThreeAdapter.
 * OnCreateView attaches the adapter only when the view model already has GoFormData. Each time the
 * view model raises GoFormDataChanged, a fresh adapter replaces the current one. Form data is
 * saved as JSON; on recreation it is restored into the view model together with its job items, and
 * then the next button is rechecked.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Base;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Utils;
using MeltaVo.Core.SubViewModels.GoJob.Wizard;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Fragments.Go.Adapters;
using MeltaVo.Droid.Source.Views.Go;

namespace MeltaVo.Droid.Source.Fragments.Go.Wizard
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class GoWizardStepThreeFragment : MvxBaseFragment<GoWizardStepThreeSubViewModel>
    {
        private GoWizardStepThreeAdapter _adapter;
        private RecyclerView _recyclerView;

        public override int LayoutResource => Resource.Layout.fragment_go_wizard_step_three;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _recyclerView = RootView.FindViewById<RecyclerView>(Resource.Id.jobs_presented_recyclerview);

            // The layout manager is set before any adapter, so the list can lay out items as soon
            // as an adapter is attached.
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));

            // Without form data no adapter is set, and the list stays empty until
            // GoFormDataChanged fires.
            if(ViewModel.GoFormData != null)
            {
                _adapter = new GoWizardStepThreeAdapter(ViewModel);
                _recyclerView.SetAdapter(_adapter);
            }

            // Later form data changes rebuild the list through this handler, whether or not the
            // initial adapter was attached.
            ViewModel.GoFormDataChanged += OnGoFormDataChanged;

            if (savedInstanceState != null)
            {
                RestoreInstanceState(RestoredData);
            }

            return RootView;
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();

            if (Activity is GoWizardView goWizardView)
            {
                goWizardView.SubViewModelChanged(ViewModel);
            }
        }

        private void OnGoFormDataChanged(object sender, EventArgs e)
        {
            // Building a new adapter, rather than notifying the old one, makes the list re-read
            // the header texts and job items from the view model.
            _adapter = new GoWizardStepThreeAdapter(ViewModel);
            _recyclerView.SetAdapter(_adapter);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            var mvxJsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
            // The JSON is stored under the key GoFormData; when no converter resolves, a null
            // string is stored and restoring skips it.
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
                    // Unlike steps two and four, this step also copies the restored JobOptions
                    // into JobItems, which the adapter counts and indexes, and then checks whether
                    // the next button may be enabled.
                    ViewModel.JobItems = goFormData.JobOptions;
                    ViewModel.CheckIfNextButtonIsEnabled();
                }
            }
        }
    }
}
