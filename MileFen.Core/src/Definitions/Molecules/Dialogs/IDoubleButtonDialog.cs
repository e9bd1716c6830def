namespace MileFen.Core.Definitions.Molecules.Dialogs
{
    /// <summary>
    /// Dialog with positive and negative buttons whose order can be swapped.
    /// </summary>
    public interface IDoubleButtonDialog : IDialog
    {
        /// <summary>
        /// Reverses the buttons, Negative Button after Positive Button
        /// </summary>
        bool ReverseButtonOrder { get; set; }
    }
}
