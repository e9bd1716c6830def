/*
 * A sub view model that hosts a current tab and reports newly shown tabs to the screen tracker.
 */
using MeltaVo.Core.Services;

namespace MeltaVo.Core.SubViewModels
{
    public abstract class BaseWizardPresentingSubViewModel : BaseSubViewModel
    {
        public static string AnalyticsComponentName = "basewizardpresentingsubviewmodel";

        BaseSubViewModel mCurrentTab;
        public BaseSubViewModel CurrentTab
        {
            get { return mCurrentTab; }
            set
            {
                // Reassigning the same tab or clearing it to null skips tracking, but the field is
                // still written and change notification still fires.
                if (mCurrentTab != value && value != null)
                {
                    ScreenTracker?.WizardPageAppeared(this, value);
                }
                mCurrentTab = value;
                RaisePropertyChanged(() => CurrentTab);
            }
        }
    }
}
