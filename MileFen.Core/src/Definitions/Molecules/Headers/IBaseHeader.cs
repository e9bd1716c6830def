/*
 * Header container with a navigation bar, an optional status indicator bar and images for its left
 * and right buttons. The generic form adds typed header content limited to IHeaderContent.
 */
using MvvmCross.Commands;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Atoms.View;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Core.Definitions.Molecules.HeaderContents;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Core.Definitions.Molecules.StatusIndicatorBars;

namespace MileFen.Core.Definitions.Molecules.Headers
{
    public interface IBaseHeader : IContainer
    {
        IStatusIndicatorBar StatusIndicatorBar { get; set; }
        INavigationBar NavigationBar { get; }
        bool ShowStatusIndicatorBar { get; set; }

        string NavigationBarTitle { get; set; }

        string LeftImageButtonResource { get; set; }
        string FirstRightImageButtonResource { get; set; }
        string SecondRightImageButtonResource { get; set; }


        /// <summary>
        /// The scroll view is typed as object, so the compiler accepts any value here. The flag
        /// says whether that view's padding is updated as well.
        /// </summary>
        void AddScrollEffectToHeaderContent(object scrollView, bool updatePaddingForScrollView);
        /// <summary>
        /// Resets the divider alpha by default; pass false to keep the current value.
        /// </summary>
        void RemoveScrollEffectToHeaderContent(bool resetDividerAlphaValue = true);

        /// <summary>
        /// Command with a float argument that the implementation invokes when the header height
        /// changes.
        /// </summary>
        IMvxCommand<float> HeightChangedCommand { get; set; }
    }
    public interface IBaseHeader<T> : IBaseHeader where T : IHeaderContent
    {
        T HeaderContent { get; set; }
    }
}
