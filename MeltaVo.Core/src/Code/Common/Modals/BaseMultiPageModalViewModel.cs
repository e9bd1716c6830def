/*
 * Base for tab-bar modals: takes the modal background color, logs a back event and then closes
 * itself on back, and tells the screen tracker, when one is set, that the modal disappeared.
 */
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.TabBar;
using MileFen.Core.Resources.Styles.Modals;
using System.Drawing;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Modals;

[Modal]
public abstract class BaseMultiPageModalViewModel : BaseTabBarViewModel
{
    public Color PageBackgroundColor => ModalStyles.ModalStyle.BackgroundColor;

    /// <summary>
    /// A back command used to close the modal.
    /// </summary>
    protected override async Task ExecuteBackCommand()
    {
        SendAnalytics(AnalyticsEvents.event_go_back_nav);
        await NavigationService.Close(this);
    }

    public override void ViewDisappeared()
    {
        base.ViewDisappeared();
        ScreenTracker?.ModalDisappeared();
    }
}
