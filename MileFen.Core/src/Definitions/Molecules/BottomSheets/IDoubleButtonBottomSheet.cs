namespace MileFen.Core.Definitions.Molecules.BottomSheets
{
    /// <summary>
    /// Bottom sheet with two actions: the left-hand and the right-hand button.
    /// </summary>
    public interface IDoubleButtonBottomSheet : IBottomSheet
    {
        /// <summary>
        /// Get-only, so screens configure these buttons rather than replace them.
        /// </summary>
        MileFen.Core.Definitions.Molecules.Buttons.IDefaultButton LeftTextButton { get; }
        MileFen.Core.Definitions.Molecules.Buttons.IDefaultButton RightTextButton { get; }
    }
}
