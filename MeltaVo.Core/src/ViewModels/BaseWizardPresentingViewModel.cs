/*
 * Hosts a wizard. The subclass builds the ordered list of step view models once in Initialize, and
 * mCurrentIndex tracks which step is shown. Proceed and Previous move the index through
 * CurrentPosition, fire OnWizardProceed or OnWizardPrevious, and call the step hooks. The index
 * survives state saving as a string bundle entry and is read back on reload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.ViewModels
{
    public abstract class BaseWizardPresentingViewModel : BaseViewModel, IMvxWizardPresentingViewModel
    {
        private List<IMvxWizardSubViewModel> mWizardItems;
        private int mCurrentIndex = 0;

        protected BaseWizardPresentingViewModel() { }

        protected abstract Task<List<IMvxWizardSubViewModel>> InitWizardViewModels();

        public override async Task Initialize()
        {
            // Steps are loaded before base.Initialize and before the first step hook runs, so
            // ViewModelAt and StepCount have data from here on.
            mWizardItems = await InitWizardViewModels();
            await base.Initialize();
            // Uses whatever mCurrentIndex holds at this point, which is 0 for a fresh instance.
            OnStepStarted(mCurrentIndex);
            IMvxWizardSubViewModel wizardSubViewModel = ViewModelAt(mCurrentIndex);
            if (wizardSubViewModel is AbstractBaseViewModel subViewModel)
            {
                ScreenTracker?.WizardPageAppeared(this, subViewModel);
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // Stored as text because bundle data is a string dictionary; ReloadFromBundle reads
            // the same key back.
            bundle.Data["mCurrentIndex"] = mCurrentIndex.ToString();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // A missing or empty entry leaves mCurrentIndex unchanged.
            if (state.Data.ContainsKey("mCurrentIndex"))
            {
                string indexValue = state.Data["mCurrentIndex"];
                if (!string.IsNullOrEmpty(indexValue))
                {
                    mCurrentIndex = NumberUtils.ParseInt(indexValue);
                }
            }
        }
        public event EventHandler<WizardPositionChangedEventArgs> OnWizardProceed;
        public event EventHandler<WizardPositionChangedEventArgs> OnWizardPrevious;

        #region IMvxWizardPresentingViewModel

        public virtual void OnFinish()
        {
        }

        /// <summary>
        /// Returns 0 until InitWizardViewModels has returned.
        /// </summary>
        public int StepCount => mWizardItems != null ? mWizardItems.Count : 0;

        public int CurrentPosition
        {
            get
            {
                return mCurrentIndex;
            }
            private set
            {
                // Page tracking fires only when the index really changes, and only for steps that
                // are AbstractBaseViewModel instances. PropertyChanged is raised either way.
                if (!(mCurrentIndex == value))
                {
                    if (ViewModelAt(value) is AbstractBaseViewModel subViewModel)
                    {
                        ScreenTracker?.WizardPageAppeared(this, subViewModel);
                    }
                }

                mCurrentIndex = value;
                RaisePropertyChanged(() => CurrentPosition);
            }
        }

        public void UpdatePosition(int newPosition)
        {
            CurrentPosition = newPosition;
        }

        public IMvxWizardSubViewModel ViewModelAt(int idx)
        {
            // Returns null before the steps are loaded or when idx is past the last step, for
            // example idx 3 with three steps.
            if (mWizardItems == null || idx > mWizardItems.Count - 1)
            {
                return null;
            }

            return mWizardItems[idx];
        }

        public List<IMvxWizardSubViewModel> GetWizardItems()
        {
            return mWizardItems;
        }

        public int WizardPosition(object model)
        {
            int pos = 0;
            // Matches by exact runtime type, so the first step of the model's class wins.
            // mWizardItems must already be loaded.
            foreach (IMvxWizardSubViewModel viewModel in mWizardItems)
            {
                if (viewModel.GetType() == model.GetType())
                {
                    return pos;
                }

                pos++;
            }
            // Reached when nothing matched, so it returns the step count, for example 3 for three
            // steps.
            return pos;
        }

        public void Previous()
        {
            UpdatePosition(mCurrentIndex - 1);
            // The arguments are the old and new index: moving from 3 back to 2 gives (3, 2,
            // Count).
            OnWizardPrevious?.Invoke(this, new WizardPositionChangedEventArgs(mCurrentIndex + 1, mCurrentIndex, mWizardItems.Count));
        }

        public void Proceed(int numberOfStepsToSkip = 0)
        {
            // The completion hook runs for the step being left and the start hook for the step
            // reached. From index 1 with one step skipped, the move lands on 3 and
            // OnStepStarted(3) runs.
            OnStepCompleted(mCurrentIndex);
            UpdatePosition(mCurrentIndex + 1 + numberOfStepsToSkip);
            OnWizardProceed?.Invoke(this, new WizardPositionChangedEventArgs(mCurrentIndex - 1, mCurrentIndex, mWizardItems.Count - 1));
            OnStepStarted(mCurrentIndex);
        }

        protected virtual void OnStepCompleted(int step) { }

        protected virtual void OnStepStarted(int step) { }

        #endregion IMvxWizardPresentingViewModel
    }
}
