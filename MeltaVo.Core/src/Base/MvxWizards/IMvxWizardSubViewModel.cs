using MvvmCross.ViewModels;

namespace MeltaVo.Core.Base.MvxWizards
{
    /// <summary>
    /// Wizard step view model; the wizard reads IsValid to decide whether this step may be
    /// completed.
    /// </summary>
    public interface IMvxWizardSubViewModel : IMvxViewModel
    {
        /// <summary>
        /// Slight variation from `CanBeProcessed` in MeltaVo.Core/Presentation/Wizard/LANVEVEXWizardViewModel, but with the same purpose
        /// </summary>
        public bool IsValid { get; }
    }
}
