using MvvmCross.ViewModels;
using MileFen.Core.Enums;

namespace MileFen.Core.Definitions.Molecules.HeaderContents
{
    /// <summary>
    /// Base for header contents. A header picks its content type through IBaseHeader&lt;T&gt;.
    /// </summary>
    public interface IHeaderContent
    {
        /// <summary>
        /// Gets the ContentState of the HeaderContent
        /// </summary>
        HeaderContentState ContentState { get; }

        /// <summary>
        /// Animates the HeaderContent to the given state
        /// </summary>
        /// <param name="newState">The target state</param>
        void Animate(HeaderContentState newState);

        /// <summary>
        /// Animates the HeaderContent to the given percentage (e.g. 23)
        /// 
        /// E.g. When the expanded state is 20% while the collapsed state is 17%:
        ///
        /// 17%     20%
        /// 0% = normal, 17% = collapsed content visible/ expanded content not visible
        /// 50% = collapsed content not visible/ expanded content not visible
        /// 100% = collapsed content not visible/expanded content visible, 20% = normal
        /// </summary>
        /// <param name="newState">The target state</param>
        /// <param name="percentage">The percentage between the collapsed state and the expanded state</param>
        void Animate(HeaderContentState newState, int percentage);
    }
}
